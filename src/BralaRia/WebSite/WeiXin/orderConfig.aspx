<%@ Page Language="C#" Inherits="BralaRia.WebSite.WeiXin.orderConfig" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>订单配置</title></head>
<body>
<a href="ContentTree.aspx">返回</a>
<form id="form1" runat="server">
订单配置（<%= HttpUtility.HtmlEncode(domain) %>）<%= INFO %>
</form>
</body>
</html>
