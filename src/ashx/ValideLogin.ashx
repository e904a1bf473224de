<%@ WebHandler Language="C#" CodeBehind="ValideLogin.ashx.cs" Class="nest.admin.ashx.ValideLogin" %>
