<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ConfigEdit.aspx.cs" Inherits="nest.admin.pages.seo.ConfigEdit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>页面设置</title></head>
<body>
    <form id="form1" runat="server">
        <p>首页 <input type="text" id="index1" runat="server" /> 供应 <input type="text" id="supply1" runat="server" /> 资讯 <input type="text" id="news1" runat="server" /></p>
        <p>联系 <input type="text" id="contact1" runat="server" /> 下载 <input type="text" id="download1" runat="server" /> 网站地图 <input type="text" id="sitemap1" runat="server" /> RSS <input type="text" id="rss1" runat="server" /></p>
        <p>上一页 <input type="text" id="previouspage1" runat="server" /> 下一页 <input type="text" id="nextpage1" runat="server" />
            上一篇 <input type="text" id="previnfo1" runat="server" /> 下一篇 <input type="text" id="nextinfo1" runat="server" /></p>
        <p>当前位置 <input type="text" id="details" runat="server" /> 描述 <input type="text" id="description1" runat="server" /></p>
        <p>产品地址 <select id="propath" runat="server"><option value="0">目录</option><option value="-1">静态</option></select>
            编码 <select id="languagetype" runat="server"><option value="0">UTF-8</option><option value="-1">gb2312</option></select></p>
        <p><input type="button" id="btnSave" value="保存" runat="server" onserverclick="RworldSave" /> <a id="A1" runat="server" href="Index_sc.aspx">静态生成</a></p>
    </form>
</body>
</html>
