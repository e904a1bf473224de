<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ValidateCode.aspx.cs" Inherits="nest.admin.pages.css.Tow_pages.ValidateCode" %>
