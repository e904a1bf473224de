<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Company_gkedit.aspx.cs" Inherits="nest.admin.pages.company.Company_gkedit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>公司简介</title></head>
<body>
    <form runat="server">
        <p>公司简介 <textarea id="company_gk" rows="10" cols="80"></textarea></p>
        <p><input type="button" value="保存" onclick="save()" /> <span id="msg"></span></p>
    </form>
    <script type="text/javascript">
        var F = BusinessRules.CFactory;
        function $(i) { return document.getElementById(i); }
        function attr(s) { return String(s).replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;').replace(/"/g, '&quot;').replace(/\n/g, '&#10;'); }
        var c = F.CGetData('<Company pagesize="1" needitem="ID,company_gk" orderby="ID desc" />').value.Table[0];
        $('company_gk').value = c.company_gk;
        function save() {
            var gk = $('company_gk').value;
            if (gk.replace(/\s/g, '') == '') { $('msg').innerHTML = '公司简介不能为空'; return; }
            if (F.CPostData('<Company ID="' + c.id + '" company_gk="' + attr(gk) + '" OperateType="2" />').value != 1) { $('msg').innerHTML = '保存失败'; return; }
            nest.admin.pages.BasePage.UpdateCDataCache('company');
            $('msg').innerHTML = '保存成功';
        }
    </script>
</body>
</html>
