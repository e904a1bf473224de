<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GenerateConfig.aspx.cs" Inherits="nest.admin.pages.seo.GenerateConfig" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>生成设置</title></head>
<body>
    <form id="form1" runat="server">
        <p>SEO 链接 <select id="IsBold" runat="server"><option value="1">开启</option><option value="0">关闭</option></select></p>
        <p>公司简称前的地区词 <input type="text" id="regionword" runat="server" /></p>
        <p><input type="button" id="btnSave" value="保存" runat="server" onserverclick="RworldSave" /> <a id="A1" runat="server" href="Index_sc.aspx">静态生成</a></p>
    </form>
</body>
</html>
