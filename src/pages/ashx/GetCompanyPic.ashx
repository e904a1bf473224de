<%@ WebHandler Language="C#" CodeBehind="GetCompanyPic.ashx.cs" Class="nest.admin.pages.ashx.GetCompanyPic" %>
