<%@ Page Language="C#" Inherits="BralaRia.WebSite.WeiXin.Replay" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>回复消息</title></head>
<body>
<a href="MsgReceivelist.aspx">返回列表</a>
<form id="form1" runat="server">
微信ID：<%= HttpUtility.HtmlEncode(weixinID) %><br />
昵称：<%= HttpUtility.HtmlEncode(nickname) %><br />
内容：<%= content %><br />
回复内容：<br />
<asp:TextBox ID="title" runat="server" TextMode="MultiLine" Rows="6" Columns="50" /><br />
<asp:Button ID="bt_ok" runat="server" Text="发送" OnClick="bt_ok_Click" />
</form>
</body>
</html>
