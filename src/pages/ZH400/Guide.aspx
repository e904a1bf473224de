<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Guide.aspx.cs" Inherits="nest.admin.pages.ZH400.Guide" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>400 开通指南</title></head>
<body>
    <form id="form1" runat="server">
        <p>开通 400 电话: 先选号, 再充值, 开通后可查看资费和消费记录。</p>
    </form>
</body>
</html>
