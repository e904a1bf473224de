<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WapSkin.aspx.cs" Inherits="nest.admin.pages.seo.WapSkin" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>手机网站皮肤</title></head>
<body>
    <form id="form1" runat="server">
        <p>皮肤 <input type="text" id="skin" /> <input type="button" value="更换" onclick="change()" /> <span id="msg"></span></p>
    </form>
    <script type="text/javascript">
        function change() {
            var r = nest.admin.pages.seo.WapSkin.Changeskin(document.getElementById('skin').value);
            document.getElementById('msg').innerHTML = r.value ? '皮肤已更换' : '更换失败';
        }
    </script>
</body>
</html>
