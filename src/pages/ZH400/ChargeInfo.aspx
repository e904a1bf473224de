<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChargeInfo.aspx.cs" Inherits="nest.admin.pages.ZH400.ChargeInfo" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>400 资费信息</title></head>
<body>
    <form id="form1" runat="server">
        <p>企业编号: <span id="cid"><%= cid %></span></p>
    </form>
</body>
</html>
