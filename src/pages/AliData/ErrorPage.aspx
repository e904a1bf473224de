<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ErrorPage.aspx.cs" Inherits="nest.admin.pages.AliData.ErrorPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>出错了</title></head>
<body>
    <form id="form1" runat="server">
        <p>操作没有完成, 请返回后重试。</p>
    </form>
</body>
</html>
