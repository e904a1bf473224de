<%@ WebHandler Language="C#" CodeBehind="ChinaPay.ashx.cs" Class="nest.admin.ashx.ChinaPay" %>
