<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="weibo.aspx.cs" Inherits="nest.admin.pages.User.weibo" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>绑定微博</title>
<script type="text/javascript">function $(i) { return document.getElementById(i); }</script>
</head>
<body>
    <form runat="server">
        <p>已绑定账号: <span id="bound"><%= UserName %></span> <input type="button" value="解除绑定" onclick="unbind()" /></p>
        <p>微博账号 <input type="text" id="user" /> 密码 <input type="password" id="pass" />
            <input type="button" value="验证" onclick="check()" /> <input type="button" id="btnSave" value="保存" /></p>
        <p id="msg"></p>
    </form>
    <script type="text/javascript">
        function show() {
            var r = nest.admin.pages.User.weibo.getbinduser();
            var t = null;
            for (var k in r.value) { t = r.value[k]; break; }
            $('bound').innerHTML = t && t.length > 0 ? t[0].username : '';
        }
        function check() {
            var r = nest.admin.pages.User.weibo.checkuser($('user').value, $('pass').value);
            $('msg').innerHTML = r.value ? '绑定成功' : '账号验证失败';
            show();
        }
        function unbind() {
            var r = nest.admin.pages.User.weibo.delbinduser();
            $('msg').innerHTML = r.value ? '已解除绑定' : '解除失败';
            show();
        }
    </script>
</body>
</html>
