<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="templatelist.aspx.cs" Inherits="nest.admin.pages.seo.templatelist" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>模板文件</title></head>
<body>
    <form id="form1" runat="server">
        <p>目录 <%= combox %></p>
        <asp:GridView ID="GridView" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:TemplateField HeaderText="文件">
                    <ItemTemplate><a href='templateedit.aspx?path=<%# HttpUtility.UrlEncode(Request.QueryString["path"] ?? "") %>&amp;file=<%# HttpUtility.UrlEncode((string)Eval("filename")) %>'><%# Eval("filename") %></a></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="updatetime" HeaderText="修改时间" />
            </Columns>
        </asp:GridView>
    </form>
    <script type="text/javascript">
        function showdata(path) { location.href = 'templatelist.aspx?path=' + encodeURIComponent(path); }
    </script>
</body>
</html>
