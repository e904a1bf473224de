<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RefreshCache.aspx.cs" Inherits="nest.admin.pages.SEO_Mobile.RefreshCache" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>刷新缓存</title></head>
<body>
    <form runat="server"></form>
</body>
</html>
