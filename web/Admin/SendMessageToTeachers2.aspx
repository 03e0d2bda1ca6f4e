<%@ Page Language="C#" Inherits="Admin_SendMessageToTeachers2" %>
