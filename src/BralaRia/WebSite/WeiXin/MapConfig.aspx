<%@ Page Language="C#" Inherits="BralaRia.WebSite.WeiXin.MapConfig" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>地图配置</title></head>
<body>
<a href="ContentTree.aspx">返回</a>
<form id="form1" runat="server">
纬度：<asp:TextBox ID="lat" runat="server" /><br />
经度：<asp:TextBox ID="lng" runat="server" /><br />
标题：<asp:TextBox ID="title" runat="server" /><br />
内容：<asp:TextBox ID="content" runat="server" /><br />
周边搜索关键字：<asp:TextBox ID="query" runat="server" /><br />
搜索半径（公里）：<asp:TextBox ID="radius" runat="server" /><br />
<asp:Button ID="bt_ok" runat="server" Text="保存" OnClick="bt_ok_Click" />
</form>
</body>
</html>
