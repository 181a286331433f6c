<%@ Page Language="C#" Inherits="BralaRia.WebSite.weixin.app" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>应用</title></head>
<body>
<a href="ContentTree.aspx">返回</a>
<form id="form1" runat="server">
本站地址：<%= HttpUtility.HtmlEncode(fromurl) %><br />
卡号：<asp:TextBox ID="cardNum" runat="server" /><br />
说明：<asp:TextBox ID="cardInfo" runat="server" /><br />
<asp:Button ID="bt_ok" runat="server" Text="确定" />
</form>
</body>
</html>
