<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>产品未注册</title></head>
<body>
    <p>本网站的产品序列号尚未注册，不能登录后台。请联系服务商注册。</p>
</body>
</html>
