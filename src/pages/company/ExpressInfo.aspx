<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ExpressInfo.aspx.cs" Inherits="nest.admin.pages.company.ExpressInfo" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>快递信息</title></head>
<body>
    <form id="form1" runat="server">
        <p>快递 <input type="text" id="txtkuaidi" runat="server" /></p>
    </form>
</body>
</html>
