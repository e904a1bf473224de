<%@ Application Codebehind="Global.asax.cs" Inherits="nest.admin.Global" Language="C#" %>
