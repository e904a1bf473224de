<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="desktop.aspx.cs" Inherits="nest.admin.pages.User.desktop" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>桌面</title>
<script type="text/javascript">
    function calshow() {
        window.onload = function () {
            document.getElementById('popLayer').style.display = '';
            document.getElementById('laymain').style.display = '';
        };
    }
    function calhide() {
        document.cookie = 'nest=1; path=/';
        document.getElementById('popLayer').style.display = 'none';
        document.getElementById('laymain').style.display = 'none';
    }
</script>
</head>
<body>
    <form id="form1" runat="server">
        <p>欢迎您, <%= userName %></p>
        <div id="popLayer" runat="server" style="display:none"></div>
        <div id="laymain" runat="server" style="display:none">
            您还在使用默认密码, 请及时<a href="modi_pw.aspx">修改密码</a>。 <a href="javascript:calhide()">关闭</a>
        </div>
        <h3>最新消息</h3>
        <div id="hasmessage" runat="server">
            <asp:Repeater ID="retData" runat="server">
                <ItemTemplate><p><%# Eval("Title") %> <%# Eval("createtime") %></p></ItemTemplate>
            </asp:Repeater>
        </div>
        <div id="nomessage" runat="server">暂无消息</div>
        <h3>版本信息</h3>
        <p>版本: <%= _VersionInfo.versionname %> 服务期: <%= _VersionInfo.starttime %> 至 <%= _VersionInfo.endtime %></p>
        <p>当前版本: <%= CurrentVersion %> 最新版本: <%= NewVersion %></p>
        <p><%= UpdateMsg %></p>
    </form>
</body>
</html>
