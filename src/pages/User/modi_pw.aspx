<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="modi_pw.aspx.cs" Inherits="nest.admin.pages.User.modi_pw" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>用户管理</title></head>
<body>
    <form runat="server">
        <p><a href="modi_pw_edit.aspx">添加用户</a></p>
        <asp:GridView ID="GridView" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundField DataField="ID" HeaderText="ID" />
                <asp:BoundField DataField="UserName" HeaderText="用户名" />
                <asp:HyperLinkField Text="修改" DataNavigateUrlFields="ID" DataNavigateUrlFormatString="modi_pw_edit.aspx?id={0}" />
            </Columns>
        </asp:GridView>
        <nest:myNavigater ID="Navigater" runat="server" Entity="Users" NeedItem="ID,UserName" OrderBy="ID" BindControl="GridView" PageSize="15" FilterExpression='<query IsDel="0" />' />
    </form>
</body>
</html>
