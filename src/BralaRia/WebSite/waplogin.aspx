<%@ Page Language="C#" Inherits="BralaRia.WebSite.waplogin" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员登录</title></head>
<body>
<div class="info"><%= HttpUtility.HtmlEncode(INFO) %></div>
<form method="post" action="waplogin.aspx">
网站ID：<input type="text" name="siteid" value="<%= HttpUtility.HtmlAttributeEncode(siteid) %>" /><br />
会员ID或用户名：<input type="text" name="logname" value="<%= HttpUtility.HtmlAttributeEncode(logname) %>" /><br />
密码：<input type="password" name="logpass" /><br />
<input type="hidden" name="backurl" value="<%= HttpUtility.HtmlAttributeEncode(backurl) %>" />
<input type="submit" value="登录" />
</form>
</body>
</html>
