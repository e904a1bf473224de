<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="doSearch.aspx.cs" Inherits="nest.admin.Seach.doSearch" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= titlename %></title>
    <link rel="stylesheet" href="/template/<%= css %>/css/style.css" />
</head>
<body>
    <div class="top"><a href="<%= url %>"><img src="<%= LogoPath %>" alt="<%= titlename1 %>" /></a></div>
    <form action="/seach/index.aspx" method="get"><input type="text" name="k" <%= kv %> /><input type="submit" value="搜索" /></form>
    <h2>产品</h2>
    <div class="products"><%= Products %></div>
    <h2>新闻</h2>
    <div class="news"><%= News %></div>
    <h2>关于我们</h2>
    <div class="about"><%= About %></div>
    <div class="bottom"><a href="<%= wdurl %>"><%= titlename1 %></a> <%= bottom %></div>
</body>
</html>
