<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="modi_pw_edit.aspx.cs" Inherits="nest.admin.pages.User.modi_pw_edit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>用户</title></head>
<body>
    <form runat="server">
        <input type="hidden" id="hiddenusers" runat="server" />
        <p>用户名 <input type="text" id="UserName" /></p>
        <p id="oldrow"<%= Request["type"] == "editpassword" ? "" : " style=\"display:none\"" %>>原密码 <input type="password" id="OldPwd" /></p>
        <p>密码 <input type="password" id="Pwd" /></p>
        <p>确认密码 <input type="password" id="Pwd2" /></p>
        <p><input type="button" value="保存" onclick="save()" /> <span id="msg"></span></p>
    </form>
    <script type="text/javascript">
        var id = '<%= HttpUtility.JavaScriptStringEncode(Request["id"] ?? "") %>';
        function $(i) { return document.getElementById(i); }
        function attr(s) { return s.replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;').replace(/"/g, '&quot;'); }
        if (id != '') {
            var r = BusinessRules.CFactory.CGetData('<Users ID="' + attr(id) + '" needitem="ID,UserName" />');
            if (r.value && r.value.Table.length > 0) { $('UserName').value = r.value.Table[0].username; $('UserName').readOnly = true; }
        }
        function save() {
            var name = $('UserName').value.replace(/^\s+|\s+$/g, ''), pwd = $('Pwd').value;
            if (name == '') { $('msg').innerHTML = '用户名不能为空'; return; }
            if (pwd == '' || pwd != $('Pwd2').value) { $('msg').innerHTML = '两次输入的密码不一致'; return; }
            var xml;
            if (id == '') {
                if (('|' + $('hiddenusers').value).indexOf('|' + name + '|') >= 0) { $('msg').innerHTML = '用户名已存在'; return; }
                xml = '<Users UserName="' + attr(name) + '" Pwd="' + attr(pwd) + '" IsDel="0" OperateType="1"/>';
            } else {
                // 原密码只在用户改自己的密码时 (?type=editpassword) 核对: 核对会把该用户放进会话
                if ($('oldrow').style.display != 'none' && nest.admin.pages.User.modi_pw_edit.CheckLoginData(name, $('OldPwd').value).value != 1) { $('msg').innerHTML = '原密码错误'; return; }
                xml = '<Users ID="' + attr(id) + '" Pwd="' + attr(pwd) + '" OperateType="2"/>';
            }
            var p = BusinessRules.CFactory.CPostData(xml);
            $('msg').innerHTML = p.value == 1 ? '保存成功' : '保存失败';
        }
    </script>
</body>
</html>
