<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChargeInfoList.aspx.cs" Inherits="nest.admin.pages.ZH400.ChargeInfoList" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>400 消费记录</title></head>
<body>
    <form id="form1" runat="server">
        <p>企业编号: <span id="cid"><%= cid %></span></p>
    </form>
</body>
</html>
