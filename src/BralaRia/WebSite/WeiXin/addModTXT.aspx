<%@ Page Language="C#" Inherits="BralaRia.WebSite.WeiXin.addModTXT" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>文本回复消息</title></head>
<body>
<a href="msglist.aspx">返回列表</a>
<form id="form1" runat="server">
消息内容（可含链接 &lt;a href="..."&gt;，[wxid] 换为关注者微信ID）：<br />
<asp:TextBox ID="title" runat="server" TextMode="MultiLine" Rows="8" Columns="50" /><br />
关键字（多个用逗号分隔）：<asp:TextBox ID="keyword" runat="server" /><br />
回复类型：<asp:DropDownList ID="DropDownList2" runat="server">
<asp:ListItem Value="0">普通</asp:ListItem>
<asp:ListItem Value="1">加关注时回复</asp:ListItem>
<asp:ListItem Value="2">无匹配关键字时回复</asp:ListItem>
</asp:DropDownList><br />
<asp:Button ID="bt_ok" runat="server" Text="保存" OnClick="bt_ok_Click" />
</form>
</body>
</html>
