<%@ Page Language="C#" Inherits="WeiXinWeb.WeiXin.ViewPIC" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>图文消息预览</title></head>
<body>
<form id="form1" runat="server">
<%= html %>
</form>
</body>
</html>
