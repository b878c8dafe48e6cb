<%@ Application Codebehind="Global.asax.cs" Inherits="pagebuilder.MvcApplication" Language="C#" %>
