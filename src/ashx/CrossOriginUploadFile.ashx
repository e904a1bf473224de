<%@ WebHandler Language="C#" CodeBehind="CrossOriginUploadFile.ashx.cs" Class="nest.admin.ashx.CrossOriginUploadFile" %>
