<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Authorize.aspx.cs" Inherits="nest.admin.pages.AliData.Authorize" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>店铺授权</title></head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
