<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BuildAreaManage.aspx.cs" Inherits="nest.admin.pages.customarea.BuildAreaManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>自定义地区</title></head>
<body>
    <form runat="server"></form>
</body>
</html>
