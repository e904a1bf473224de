<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="tTaglist.aspx.cs" Inherits="nest.admin.pages.TKey.tTaglist" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>关键词标识</title></head>
<body>
    <form runat="server">
        <p>关键词标识 <asp:TextBox ID="txtkeyiden" runat="server" /> <asp:Button ID="btnsearch" runat="server" Text="搜索" OnClick="btnsearch_Click" />
            <a href="tTagedit.aspx?id=">添加</a></p>
        <div id="px_div" runat="server">
            <asp:GridView ID="GridView" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView1_RowDataBound">
                <Columns>
                    <asp:TemplateField>
                        <ItemTemplate><asp:CheckBox ID="CheckBoxDel" runat="server" /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="关键词标识">
                        <ItemTemplate><asp:Label ID="lbkeyname" runat="server" Text='<%# Eval("关键词标识") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:HyperLinkField Text="修改" DataNavigateUrlFields="id" DataNavigateUrlFormatString="tTagedit.aspx?id={0}" />
                    <asp:TemplateField>
                        <ItemTemplate><asp:LinkButton ID="lkbtnDel" runat="server" Text="删除" CommandArgument='<%# Eval("关键词标识") %>' OnClick="lkbtnDel_Click" /></ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
        </div>
        <p><asp:Button ID="btndel" runat="server" Text="删除选中" OnClick="btndel_Click" /> <asp:Label ID="Label1" runat="server" /> <asp:Label ID="lblpage" runat="server" /></p>
    </form>
</body>
</html>
