<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CubeWordsManage.aspx.cs" Inherits="nest.admin.pages.seo.CubeWordsManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>魔方词报告</title></head>
<body>
    <form id="form1" runat="server"></form>
</body>
</html>
