<%@ Page Language="C#" Inherits="Teachers_SendMessageToUsers2" %>
