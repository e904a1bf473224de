<%@ WebHandler Language="C#" CodeBehind="PurchaseOrder.ashx.cs" Class="nest.admin.ashx.PurchaseOrder" %>
