<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Messagelist.aspx.cs" Inherits="nest.admin.pages.User.Messagelist" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>站内消息</title></head>
<body>
    <form runat="server">
        <p>绑定手机: <%= mobile %></p>
        <asp:GridView ID="GridView" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView1_RowDataBound">
            <Columns>
                <asp:BoundField DataField="Title" HeaderText="标题" />
                <asp:BoundField DataField="Content" HeaderText="内容" />
                <asp:BoundField DataField="createtime" HeaderText="时间" />
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
