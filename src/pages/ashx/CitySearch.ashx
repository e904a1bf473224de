<%@ WebHandler Language="C#" CodeBehind="CitySearch.ashx.cs" Class="nest.admin.pages.ashx.CitySearch" %>
