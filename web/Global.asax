<%@ Application Inherits="ASP.global_asax" ClassName="SolmedexApplication" Language="C#" %>
