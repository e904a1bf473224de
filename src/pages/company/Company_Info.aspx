<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Company_Info.aspx.cs" Inherits="nest.admin.pages.company.Company_Info" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>网站信息</title>
<script type="text/javascript">
    function showdiv(msg, ok) { document.getElementById('msg').innerHTML = msg; }
</script>
</head>
<body>
    <form id="form1" runat="server">
        <p>网站名称 <input type="text" id="txtCompanyName" runat="server" /></p>
        <p>网址 <input type="text" id="txtUrl" runat="server" /></p>
        <p>行业 <select id="txthangye" runat="server"></select></p>
        <p>网站标题 <input type="text" id="txtTitle" runat="server" /> <input type="button" value="自动生成" onclick="seoTitle()" /></p>
        <p>主关键词 <input type="text" id="txtKeyName1" runat="server" /> <input type="text" id="txtKeyName2" runat="server" /> <input type="text" id="txtKeyName3" runat="server" /></p>
        <p>网站简介 <textarea id="txtInfo" runat="server" rows="5" cols="60"></textarea></p>
        <p><input type="button" value="保存" onclick="save()" /> <span id="msg"></span></p>
    </form>
    <script type="text/javascript">
        var id = '<%= HttpUtility.JavaScriptStringEncode(Request["id"] ?? "") %>';
        var fields = ['CompanyName', 'Url', 'Title', 'Info', 'KeyName1', 'KeyName2', 'KeyName3'];
        function $(i) { return document.getElementById(i); }
        function attr(s) { return s.replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;').replace(/"/g, '&quot;'); }
        var r = BusinessRules.CFactory.CGetData('<Company ID="' + attr(id) + '" needitem="' + fields.join(',') + '" />');
        if (r.value && r.value.Table.length > 0) {
            for (var i = 0; i < fields.length; i++) {
                var box = $('txt' + fields[i]);
                if (box.value == '') box.value = r.value.Table[0][fields[i].toLowerCase()] || '';
            }
        }
        function seoTitle() { $('txtTitle').value = nest.admin.pages.company.Company_Info.GetSEOTitle().value; }
        function save() {
            if ($('txtCompanyName').value.replace(/\s/g, '') == '') { showdiv('网站名称不能为空', 0); return; }
            var xml = '<Company ID="' + attr(id) + '" hangye="' + attr($('txthangye').value || '0') + '"';
            for (var i = 0; i < fields.length; i++) xml += ' ' + fields[i] + '="' + attr($('txt' + fields[i]).value) + '"';
            if (BusinessRules.CFactory.CPostData(xml + ' OperateType="2"/>').value != 1) { showdiv('保存失败', 0); return; }
            $('form1').submit();
        }
    </script>
</body>
</html>
