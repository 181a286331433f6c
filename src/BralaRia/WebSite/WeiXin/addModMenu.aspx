<%@ Page Language="C#" Inherits="BralaRia.WebSite.WeiXin.addModMenu" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>自定义菜单</title></head>
<body>
<a href="ContentTree.aspx">返回</a>
<form id="form1" runat="server">
<p>值以 http 开头为链接按钮，否则为点击按钮，其值为回复消息的ID。</p>
<% string[] names = { name_1, name_2, name_3 }, values = { typevalue_1, typevalue_2, typevalue_3 };
   string[][] subNames = { name1, name2, name3 }, subValues = { typevalue1, typevalue2, typevalue3 };
   for (int n = 0; n < 3; n++) { %>
<fieldset><legend>按钮<%= n + 1 %></legend>
名称：<input type="text" name="name_<%= n + 1 %>" value="<%= HttpUtility.HtmlAttributeEncode(names[n]) %>" />
值：<input type="text" name="typevalue_<%= n + 1 %>" value="<%= HttpUtility.HtmlAttributeEncode(values[n]) %>" />
<a href="ViewIndex.aspx?ii=<%= n + 1 %>&amp;name=<%= HttpUtility.UrlEncode(names[n]) %>&amp;typevalue=<%= HttpUtility.UrlEncode(values[n]) %>" target="_blank">查看</a><br />
<% for (int i = 0; i < 5; i++) { %>
子按钮<%= i + 1 %>：<input type="text" name="name<%= n + 1 %>" value="<%= HttpUtility.HtmlAttributeEncode(subNames[n][i]) %>" />
值：<input type="text" name="typevalue<%= n + 1 %>" value="<%= HttpUtility.HtmlAttributeEncode(subValues[n][i]) %>" />
<a href="viewdown.aspx?ii=<%= i + 1 %>&amp;name=<%= HttpUtility.UrlEncode(subNames[n][i]) %>&amp;typevalue=<%= HttpUtility.UrlEncode(subValues[n][i]) %>" target="_blank">查看</a><br />
<% } %>
</fieldset>
<% } %>
<asp:Button ID="bt_ok" runat="server" Text="保存并更新到微信" OnClick="bt_ok_Click" />
</form>
</body>
</html>
