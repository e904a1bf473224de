<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Index_sc.aspx.cs" Inherits="nest.admin.pages.seo.Index_sc" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>静态生成</title></head>
<body>
    <form id="form1" runat="server">
        <p>栏目 <select id="page"></select> <label><input type="checkbox" id="isdel" />先删除原有文件</label>
            <input type="button" value="生成" onclick="show(sc.GeneratePage(parseInt($('page').value), $('isdel').checked))" /></p>
        <p>产品分类 <select id="ptype"></select>
            <input type="button" value="生成" onclick="show(sc.GeneratePageByProduct(parseInt($('ptype').value)))" />
            <input type="button" value="生成城市页" onclick="show(sc.GenerateCityAspxPageByProduct(parseInt($('ptype').value)))" /></p>
        <p>资讯分类 <select id="ntype"></select>
            <input type="button" value="生成" onclick="show(sc.GeneratePageByNews(parseInt($('ntype').value)))" /></p>
        <p>城市页 <select id="citypage"><option value="0">城市首页</option><option value="1">城市分站</option></select>
            <input type="button" value="生成" onclick="show(sc.GenerateCityAspxPage(parseInt($('citypage').value)))" /></p>
        <p id="msg"></p>
        <script type="text/javascript">
            var sc = nest.admin.pages.seo.Index_sc;
            function $(i) { return document.getElementById(i); }
            function show(r) { $('msg').innerHTML = r.value == 'true' ? '生成成功' : (r.value || r.error.Message); }
            function fill(sel, r) {
                var t = r.value ? r.value.Table : [];
                for (var i = 0; i < t.length; i++) { sel.options.add(new Option(t[i].typename, t[i].id)); }
            }
            for (var k in nest.admin.pages.PAGEENUM) { $('page').options.add(new Option(k, nest.admin.pages.PAGEENUM[k])); }
            fill($('ptype'), sc.GetProductType());
            fill($('ntype'), sc.GetNewsType());
        </script>
    </form>
</body>
</html>
