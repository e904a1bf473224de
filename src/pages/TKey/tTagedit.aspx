<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="tTagedit.aspx.cs" Inherits="nest.admin.pages.TKey.tTagedit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>关键词标识</title></head>
<body>
    <form id="form1" runat="server">
        <p>关键词标识 <input type="text" id="keyname" value="<%= HttpUtility.HtmlAttributeEncode(key) %>" /></p>
        <p><input type="button" id="btnsaved" runat="server" value="保存" onclick="save()" />
            <input type="button" id="btncancel" runat="server" value="返回" onclick="location.href='tTaglist.aspx'" /> <span id="msg"></span></p>
    </form>
    <script type="text/javascript">
        var msgs = { '1': '添加成功', '2': '修改成功', '3': '关键词标识已存在', '4': '保存失败', '5': '关键词标识不能为空' };
        function save() {
            var r = nest.admin.pages.TKey.tTagedit.SaveKeyName(document.getElementById('keyname').value);
            document.getElementById('msg').innerHTML = msgs[r.value] || r.value;
        }
    </script>
</body>
</html>
