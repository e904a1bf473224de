<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AlbumList.aspx.cs" Inherits="nest.admin.pages.AliData.AlbumList" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>店铺相册</title></head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <asp:Button ID="btGetAlbumList" runat="server" Text="相册列表" OnClick="btGetAlbumList_Click" />
        <asp:FileUpload ID="FileUpload1" runat="server" />
        <asp:Button ID="btUploadImage" runat="server" Text="上传图片" OnClick="btUploadImage_Click" />
        <asp:Button ID="btReturn" runat="server" Text="返回" OnClick="btReturn_Click" />
        <asp:GridView ID="GridView4" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView_DataBound">
            <Columns>
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:RadioButton ID="RadioButton1" runat="server" AutoPostBack="true" OnCheckedChanged="radioButton1_CheckedChanged" />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="Name" HeaderText="相册" />
                <asp:BoundField DataField="Id" HeaderText="编号" />
                <asp:BoundField DataField="ImageCount" HeaderText="图片数" />
            </Columns>
        </asp:GridView>
        <asp:Image ID="Image1" runat="server" />
    </form>
</body>
</html>
