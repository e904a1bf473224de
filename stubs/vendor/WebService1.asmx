<%@ WebService Language="C#" Class="vendor.WebService1, vendor" %>
<%-- 替身: 厂商的图片/附件存储 WebService (代码在 WebService1.cs) --%>
