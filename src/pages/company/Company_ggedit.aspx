<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Company_ggedit.aspx.cs" Inherits="nest.admin.pages.company.Company_ggedit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>公司公告</title></head>
<body>
    <form runat="server">
        <p>标题 <input type="text" id="title" /> <input type="button" value="保存" onclick="save()" /> <input type="button" value="新增" onclick="edit(-1)" /> <span id="msg"></span></p>
        <ul id="list"></ul>
    </form>
    <script type="text/javascript">
        var F = BusinessRules.CFactory, rows, id = '';
        function $(i) { return document.getElementById(i); }
        function attr(s) { return String(s).replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;').replace(/"/g, '&quot;'); }
        function load() {
            rows = F.CGetData('<gs_gkgg IsDel="0" needitem="ID,title" orderby="ID desc" />').value.Table;
            var h = '';
            for (var i = 0; i < rows.length; i++) h += '<li>' + attr(rows[i].title) + ' <a href="javascript:edit(' + i + ')">修改</a> <a href="javascript:del(' + i + ')">删除</a></li>';
            $('list').innerHTML = h;
        }
        function edit(i) { id = i < 0 ? '' : String(rows[i].id); $('title').value = i < 0 ? '' : rows[i].title; }
        function del(i) {
            if (!confirm('确定删除吗？')) return;
            $('msg').innerHTML = F.CPostData('<gs_gkgg ID="' + rows[i].id + '" IsDel="1" OperateType="2" />').value == 1 ? '删除成功' : '删除失败';
            edit(-1); load();
        }
        function save() {
            var title = $('title').value.replace(/^\s+|\s+$/g, '');
            if (title == '') { $('msg').innerHTML = '标题不能为空'; return; }
            var r = F.CPostData(id == '' ? '<gs_gkgg title="' + attr(title) + '" IsDel="0" OperateType="1" />' : '<gs_gkgg ID="' + id + '" title="' + attr(title) + '" OperateType="2" />');
            if (r.value != 1) { $('msg').innerHTML = '保存失败'; return; }
            $('msg').innerHTML = '保存成功';
            edit(-1); load();
        }
        load();
    </script>
</body>
</html>
