<%@ Page Language="C#" Inherits="BralaRia.WebSite.WeiXin.config" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>微信接口配置</title></head>
<body>
<a href="ContentTree.aspx">返回</a>
<form id="form1" runat="server">
公众号名称：<asp:TextBox ID="publicName" runat="server" /><br />
公众号原始ID：<asp:TextBox ID="publicID" runat="server" /><br />
微信号：<asp:TextBox ID="weiXinName" runat="server" /><br />
类型：<asp:DropDownList ID="publicType" runat="server"><asp:ListItem>服务号</asp:ListItem><asp:ListItem>订阅号</asp:ListItem></asp:DropDownList><br />
接口地址URL：<asp:TextBox ID="myurl" runat="server" ReadOnly="true" Width="420" /><br />
Token：<asp:TextBox ID="token" runat="server" /><br />
AppId：<asp:TextBox ID="AppId" runat="server" /><br />
AppSecret：<asp:TextBox ID="AppSecret" runat="server" /><br />
<asp:Button ID="bt_ok" runat="server" Text="保存" OnClick="bt_ok_Click" />
</form>
</body>
</html>
