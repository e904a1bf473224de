<%@ WebService Language="C#" Class="vendor.NestService, vendor" %>
<%-- 替身: 厂商平台的 SOAP 服务 NestService.asmx (代码在 NestService.cs) --%>
