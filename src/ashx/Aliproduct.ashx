<%@ WebHandler Language="C#" CodeBehind="Aliproduct.ashx.cs" Class="nest.admin.ashx.Aliproduct" %>
