<%@ Page Language="C#" Inherits="WeiXinWeb.WeiXin.ViewIndex" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>菜单按钮</title></head>
<body>
菜单按钮<%= HttpUtility.HtmlEncode(ii) %>：<%= HttpUtility.HtmlEncode(name) %><br />
值：<%= HttpUtility.HtmlEncode(typevalue) %>
</body>
</html>
