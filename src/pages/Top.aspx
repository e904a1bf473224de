<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Top.aspx.cs" Inherits="nest.admin.pages.Top" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>后台管理</title></head>
<body>
    <form runat="server">
        欢迎 <span id="uname" runat="server"></span>
        <a href="<%= menuimage %>" target="_blank">菜单</a>
        <a href="<%= Check4g() %>" target="_blank">手机网站</a>
        <div id="zzfw"></div>
    </form>
    <script type="text/javascript">
        nest.admin.pages.Top.Searchzzfw(function (r) { if (r.value) { document.getElementById('zzfw').innerHTML = r.value; } });
    </script>
</body>
</html>
