<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RelatedWords.aspx.cs" Inherits="nest.admin.pages.seo.RelatedWords" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>相关词</title></head>
<body>
    <form id="form1" runat="server">
        <p><span id="word1" runat="server"></span> <input type="text" id="rword1" runat="server" /> <input type="text" id="rword2" runat="server" />
            <input type="button" value="百度相关搜索" onclick="search('BaiduSearch')" /></p>
        <p><span id="word2" runat="server"></span> <input type="text" id="rword3" runat="server" /> <input type="text" id="rword4" runat="server" />
            <input type="button" value="百度相关搜索" onclick="search('BaiduSearch1')" /></p>
        <p><span id="word3" runat="server"></span> <input type="text" id="rword5" runat="server" /> <input type="text" id="rword6" runat="server" />
            <input type="button" value="百度相关搜索" onclick="search('BaiduSearch2')" /></p>
        <p>城市热词 <input type="text" id="zword1" runat="server" /> <input type="text" id="zword2" runat="server" /> <input type="text" id="zword3" runat="server" /></p>
        <p><input type="submit" id="btnSave" value="保存" runat="server" onserverclick="RworldSave" /></p>
        <ul id="result"></ul>
    </form>
    <script type="text/javascript">
        function search(m) {
            var r = nest.admin.pages.seo.RelatedWords[m](), t = r.value || [], h = '';
            for (var i = 0; i < t.length; i++) { h += '<li>' + t[i].Search.replace(/</g, '&lt;') + '</li>'; }
            document.getElementById('result').innerHTML = h;
        }
    </script>
</body>
</html>
