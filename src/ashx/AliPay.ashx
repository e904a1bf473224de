<%@ WebHandler Language="C#" CodeBehind="AliPay.ashx.cs" Class="nest.admin.ashx.AliPay" %>
