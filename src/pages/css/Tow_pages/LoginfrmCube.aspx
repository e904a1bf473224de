<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LoginfrmCube.aspx.cs" Inherits="nest.admin.pages.css.Tow_pages.LoginfrmCube" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>后台登录</title>
</head>
<body>
    <form id="form1" runat="server">
        <p>用户名 <input type="text" id="UserID" /></p>
        <p>密码 <input type="password" id="Password" /></p>
        <p>验证码 <input type="text" id="valationNo" /> <img src="ValidateCode.aspx" alt="验证码" onclick="this.src='ValidateCode.aspx?'+Math.random()" /></p>
        <p><input type="button" value="登录" onclick="login()" /> <span id="msg"></span></p>
    </form>
    <script type="text/javascript">
        function login() {
            var r = nest.admin.pages.css.Tow_pages.LoginfrmCube.DoLoginEvent(
                document.getElementById('UserID').value, document.getElementById('Password').value, document.getElementById('valationNo').value);
            var msg = document.getElementById('msg');
            if (r.error) { msg.innerHTML = r.error.Message; }
            else if (r.value == 2) { msg.innerHTML = '验证码错误'; }
            else if (r.value == 3) { msg.innerHTML = '数据库连接失败'; }
            else if (r.value == CommonLibrary.ExceptionType.LoginError) { msg.innerHTML = '用户名或密码错误'; }
            else { window.location.href = 'MainMenu.aspx'; }
        }
    </script>
</body>
</html>
