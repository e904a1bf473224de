<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Channel.aspx.cs" Inherits="nest.admin.pages.AliData.Channel" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>1688 店铺</title>
<script type="text/javascript">
    function popWin(url, title, w, h, scroll) { window.open(url, title, 'width=' + w + ',height=' + h + ',scrollbars=' + (scroll == 'true' ? 'yes' : 'no')); }
    function setnotice() { var t = document.querySelector('#GridView1 input[type=text]'); if (t && t.value == '') t.value = '请输入店铺名称'; }
    function setedit(i) { }
    function uploadPro(id) { var r = nest.admin.pages.AliData.Channel.UploadPro(id).value; if (r.indexOf('InventoryPage.aspx') == 0) location.href = r; else alert(r); }
    function authorize(id) {
        var r = nest.admin.pages.AliData.Channel.Authorize(id, location.href);
        if (r.value == 'HadAuthority') alert('该店铺已经授权成功，可以直接下载商品！'); else popWin(r.request.responseURL, '授权', '600', '450', 'false');
    }
</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="InitTable" runat="server" Text="初始化" OnClick="InitTable_Click" />
        <asp:Button ID="Button1" runat="server" Text="添加店铺" OnClick="Button1_Click" />
        <asp:Button ID="btCacel" runat="server" Text="取消" OnClick="btCacel_Click" />
        <asp:Button ID="btAuthorize" runat="server" Text="授权" OnClick="btAuthorize_Click" />
        <asp:Button ID="btEdit" runat="server" Text="直接下载" OnClick="btEdit_Click" />
        <asp:Button ID="btDownload" runat="server" Text="自定义下载" OnClick="btDownload_Click" />
        <asp:Button ID="btGetAlbumList" runat="server" Text="相册" OnClick="btGetAlbumList_Click" />
        <table id="infodiv" runat="server"><tr><td></td></tr></table>
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowCommand="GridView1_RowCommand" OnRowDataBound="GridView1_RowDataBound"
            OnRowEditing="GridView1_RowEditing" OnRowCancelingEdit="GridView1_RowCancelingEdit" OnRowDeleting="GridView1_RowDeleting" OnRowUpdating="GridView1_RowUpdating">
            <Columns>
                <asp:BoundField DataField="Id" HeaderText="编号" ReadOnly="true" />
                <asp:BoundField DataField="Id" ReadOnly="true" />
                <asp:BoundField DataField="Name" HeaderText="店铺名称" />
                <asp:BoundField DataField="AppKey" ReadOnly="true" />
                <asp:BoundField DataField="Code" HeaderText="代码" />
                <asp:BoundField DataField="ExtS1" ReadOnly="true" />
                <asp:ButtonField CommandName="Authorize" Text="授权" />
                <asp:ButtonField CommandName="Download" Text="直接下载" />
                <asp:TemplateField HeaderText="自定义下载">
                    <ItemTemplate>
                        <asp:LinkButton runat="server" CommandName="Select" CommandArgument="<%# Container.DataItemIndex %>" Text="下载" />
                        <input type="button" value="下载" onclick="uploadPro('<%# Eval("Id") %>')" />
                        <input type="button" value="授权" onclick="authorize('<%# Eval("Id") %>')" />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="选择">
                    <ItemTemplate>
                        <asp:RadioButton ID="RadioButton1" runat="server" AutoPostBack="true" OnCheckedChanged="RadioButton1_CheckedChanged" />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:Button ID="Button2" runat="server" Text="保存" Visible="false" OnClick="btOK_Click" />
                        <asp:Button ID="Button3" runat="server" Text="取消" Visible="false" OnClick="btCacel_Click" />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" EditText="改名" UpdateText="保存" CancelText="取消" DeleteText="删除" />
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
