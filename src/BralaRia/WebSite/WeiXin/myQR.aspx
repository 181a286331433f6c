<%@ Page Language="C#" Inherits="BralaRia.WebSite.WeiXin.myQR" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>我的二维码</title></head>
<body>
<a href="ContentTree.aspx">返回</a>
<form id="form1" runat="server">
<% if (INFO == "OK") { %>
<div class="OK">公众号二维码：<br /><img src="<%= HttpUtility.HtmlAttributeEncode(myurl) %>" alt="二维码" /><br /><%= HttpUtility.HtmlEncode(myurl) %></div>
<% } else if (INFO == "ERR") { %>
<div class="ERR">请先在“微信接口配置”设置AppId和AppSecret（服务号）。</div>
<% } else { %>
<div class="WEIXIN">微信服务器没有返回二维码，请检查AppId和AppSecret。</div>
<% } %>
</form>
</body>
</html>
