<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Link_We.aspx.cs" Inherits="nest.admin.pages.company.Link_We" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>联系方式</title></head>
<body>
    <form runat="server">
        <p>联系人 <input type="text" id="rname" /> 性别 <select id="sex"><option value=""></option><option value="1">先生</option><option value="2">女士</option></select> 职务 <input type="text" id="zw" /></p>
        <p>电话 <input type="text" id="phone" /> 传真 <input type="text" id="fax" /> 邮箱 <input type="text" id="email" /> QQ <input type="text" id="qq" /></p>
        <p>地址 <input type="text" id="address" /> 邮编 <input type="text" id="zip" /></p>
        <p>省份 <input type="text" id="province" /> 城市 <input type="text" id="city" /> <input type="button" value="保存" onclick="save()" /> <span id="msg"></span></p>
    </form>
    <script type="text/javascript">
        var id = '<%= HttpUtility.JavaScriptStringEncode(Request["id"] ?? "") %>';
        var page = nest.admin.pages.company.Link_We, F = BusinessRules.CFactory;
        var fields = ['rname', 'sex', 'zw', 'phone', 'fax', 'email', 'address', 'zip', 'qq'];
        function $(i) { return document.getElementById(i); }
        function attr(s) { return String(s).replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;').replace(/"/g, '&quot;'); }
        var c = F.CGetData('<Company ID="' + attr(id) + '" needitem="' + fields.join(',') + '" />').value.Table[0];
        for (var i = 0; i < fields.length; i++) $(fields[i]).value = c[fields[i]] == null ? '' : c[fields[i]];
        var a = page.GetAddress().value;
        if (a) { for (var k in a = JSON.parse(a)) { if (a[k].length > 0) { $('province').value = a[k][0].province; $('city').value = a[k][0].city; } break; } }
        function save() {
            if ($('province').value == '' || $('city').value == '') { $('msg').innerHTML = '请填写省份和城市'; return; }
            var xml = '<Company ID="' + attr(id) + '"';
            for (var i = 0; i < fields.length; i++) xml += ' ' + fields[i] + '="' + attr($(fields[i]).value) + '"';
            if (F.CPostData(xml + ' OperateType="2" />').value != 1) { $('msg').innerHTML = '保存失败'; return; }
            nest.admin.pages.BasePage.UpdateCDataCache('company');
            var r = page.SaveAddress($('province').value, $('city').value);
            $('msg').innerHTML = r.error ? r.error.Message : '保存成功';
        }
    </script>
</body>
</html>
