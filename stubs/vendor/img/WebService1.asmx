<%@ WebService Language="C#" Class="vendor.ImgWebService1, vendor" %>
<%-- 替身: 厂商询盘附件的图片服务 (代码在 ../WebService1.cs) --%>
