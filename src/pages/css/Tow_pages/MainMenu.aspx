<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MainMenu.aspx.cs" Inherits="nest.admin.pages.css.Tow_pages.MainMenu" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>后台管理</title></head>
<body>
    <form id="form1" runat="server">
        <iframe src="toptree.aspx" name="top" width="100%" height="40" frameborder="0"></iframe>
        <table width="100%">
            <tr>
                <td valign="top" width="180">
                    <%= ReturnMainSbu %><%= ReturnChildSbu %>
                    <ul>
                        <li><a href="/pages/User/desktop.aspx" target="main">桌面</a></li>
                        <li><a href="/pages/company/Company_Info.aspx" target="main">网站信息</a></li>
                        <li><a href="/pages/Products/Products_list.aspx" target="main">产品管理</a></li>
                        <li><a href="/pages/seo/Index_sc.aspx" target="main">生成静态页</a></li>
                        <li><a href="/pages/User/Messagelist.aspx" target="main">站内消息</a></li>
                        <li><a href="/pages/User/modi_pw.aspx" target="main">用户管理</a></li>
                        <li><a href="/pages/User/weibo.aspx" target="main">绑定微博</a></li>
                    </ul>
                    <div><%= zzfwtop %></div>
                </td>
                <td id="tdb" runat="server" valign="top">
                    <iframe src="/pages/User/desktop.aspx" name="main" width="100%" height="600" frameborder="0"></iframe>
                    <div><%= zzfwdetail %></div>
                </td>
            </tr>
        </table>
    </form>
</body>
</html>
