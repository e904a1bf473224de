<%@ WebHandler Language="C#" CodeBehind="ProductEdit.ashx.cs" Class="nest.admin.pages.ashx.Product.ProductEdit" %>
