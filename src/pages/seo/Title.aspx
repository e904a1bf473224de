<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Title.aspx.cs" Inherits="nest.admin.pages.seo.TitleRule" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>标题规则</title></head>
<body>
    <form id="form1" runat="server">
        <p>主关键词: {mainword1} <span id="mainword1" runat="server"></span> {mainword2} <span id="mainword2" runat="server"></span> {mainword3} <span id="mainword3" runat="server"></span></p>
        <p>相关词: {RelationWord1_1} <span id="RelationWord1_1" runat="server"></span> {RelationWord1_2} <span id="RelationWord1_2" runat="server"></span>
            {RelationWord2_1} <span id="RelationWord2_1" runat="server"></span> {RelationWord2_2} <span id="RelationWord2_2" runat="server"></span>
            {RelationWord3_1} <span id="RelationWord3_1" runat="server"></span> {RelationWord3_2} <span id="RelationWord3_2" runat="server"></span></p>
        <p>城市热词: {Cityword1} <span id="Cityword1" runat="server"></span> {Cityword2} <span id="Cityword2" runat="server"></span> {Cityword3} <span id="Cityword3" runat="server"></span></p>
        <p>另可用: {companyname} 地区词加公司名称, {name} 本页名称, {city} 城市</p>
        <p>首页 <input type="text" id="index" runat="server" /></p>
        <p>供应 <input type="text" id="supply" runat="server" /></p>
        <p>资讯 <input type="text" id="news" runat="server" /></p>
        <p>城市页 <input type="text" id="cityindex" runat="server" /></p>
        <input type="hidden" id="Text1" runat="server" />
        <p><input type="submit" id="btnSave" value="保存" runat="server" onserverclick="TitleSave" /></p>
    </form>
</body>
</html>
