<%@ WebHandler Language="C#" CodeBehind="CmsTranslate.ashx.cs" Class="nest.admin.ashx.CmsTranslate" %>
