<%@ Page Language="C#" Inherits="BralaRia.WebSite.WeiXin.VIPshow" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员卡</title></head>
<body>
<div class="card"><img src="<%= HttpUtility.HtmlAttributeEncode(cardImg) %>" alt="会员卡" /><br />
会员卡号：<span class="cardno"><%= getuserid %></span></div>
<div class="info"><%= cardInfo %></div>
</body>
</html>
