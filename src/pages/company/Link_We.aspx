<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Link_We.aspx.cs" Inherits="nest.admin.pages.company.Link_We" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>联系方式</title></head>
<body>
    <form runat="server">
        <p>省份 <input type="text" id="province" /> 城市 <input type="text" id="city" /> <input type="button" value="保存" onclick="save()" /> <span id="msg"></span></p>
    </form>
    <script type="text/javascript">
        var page = nest.admin.pages.company.Link_We;
        function $(i) { return document.getElementById(i); }
        var a = page.GetAddress().value;
        if (a) { for (var k in a = JSON.parse(a)) { if (a[k].length > 0) { $('province').value = a[k][0].province; $('city').value = a[k][0].city; } break; } }
        function save() {
            if ($('province').value == '' || $('city').value == '') { $('msg').innerHTML = '请填写省份和城市'; return; }
            var r = page.SaveAddress($('province').value, $('city').value);
            $('msg').innerHTML = r.error ? r.error.Message : '保存成功';
        }
    </script>
</body>
</html>
