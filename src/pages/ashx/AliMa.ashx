<%@ WebHandler Language="C#" CodeBehind="AliMa.ashx.cs" Class="nest.admin.pages.ashx.AliMa" %>
