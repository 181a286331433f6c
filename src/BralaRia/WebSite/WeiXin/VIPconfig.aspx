<%@ Page Language="C#" Inherits="BralaRia.WebSite.WeiXin.VIPconfig" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员卡配置</title></head>
<body>
<a href="ContentTree.aspx">返回</a>
<form id="form1" runat="server">
会员卡号（数字，4位以上）：<asp:TextBox ID="cardNum" runat="server" /><br />
会员卡使用说明：<br /><asp:TextBox ID="cardInfo" runat="server" TextMode="MultiLine" Rows="6" Columns="50" /><br />
会员卡图片地址：<asp:TextBox ID="cardImg" runat="server" /><br />
会员卡页面地址（可放入回复消息）：<asp:TextBox ID="TextBox1" runat="server" ReadOnly="true" Width="520" /><br />
<asp:Button ID="bt_ok" runat="server" Text="保存" OnClick="bt_ok_Click" />
</form>
</body>
</html>
