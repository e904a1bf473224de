<%@ WebService Language="C#" Class="vendor.Service1, vendor" %>
<%-- 替身: 厂商平台的 SOAP 服务 Service1.asmx (代码在 Service1.cs) --%>
