<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>商务推荐</title></head>
<body>
    <p>您已登录。<a href="/pages/index.aspx" target="_top">进入管理后台</a></p>
</body>
</html>
