<%@ Page Language="C#" Inherits="CImage" %>
