<%@ WebHandler Language="C#" CodeBehind="GetHandler.ashx.cs" Class="nest.admin.ashx.Inquiry.GetHandler" %>
