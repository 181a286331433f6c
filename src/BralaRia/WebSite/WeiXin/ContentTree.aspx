<%@ Page Language="C#" Inherits="BralaRia.WebSite.weixin.ContentTree" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>微信管理</title></head>
<body>
<form id="form1" runat="server">
<ul>
<li><a href="config.aspx">微信接口配置</a></li>
<li><a href="addModTXT.aspx">添加文本回复</a></li>
<li><a href="addModPIC.aspx">添加图文回复</a></li>
<li><a href="msglist.aspx">回复消息列表</a></li>
<li><a href="msglist00.aspx">全部网站回复消息（超级管理员）</a></li>
<li><a href="MsgReceivelist.aspx">收到的消息</a></li>
<li><a href="MsgReceivelist00.aspx">全部网站收到的消息（超级管理员）</a></li>
<li><a href="addModMenu.aspx">自定义菜单</a></li>
<li><a href="MapConfig.aspx">地图配置</a></li>
<li><a href="VIPconfig.aspx">会员卡配置</a></li>
<li><a href="myQR.aspx">我的二维码</a></li>
<li><a href="app.aspx">应用</a></li>
<li><a href="orderConfig.aspx">订单配置</a></li>
<li><a href="help.aspx">帮助</a></li>
</ul>
</form>
</body>
</html>
