<%@ Page Language="C#" Inherits="BralaRia.WebSite.WeiXin.addModPIC" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>图文回复消息</title>
<script type="text/javascript">
// 预览：把各行内容提交到 ViewPIC.aspx
function preview() {
    var f = document.createElement("form"), names = ["title", "description", "picurl", "url"];
    f.method = "post"; f.action = "ViewPIC.aspx?goview=yes"; f.target = "_blank";
    for (var n = 0; n < names.length; n++) {
        var els = document.getElementsByName(names[n]);
        for (var i = 0; i < els.length; i++) {
            var h = document.createElement("input");
            h.type = "hidden"; h.name = names[n]; h.value = els[i].value; f.appendChild(h);
        }
    }
    document.body.appendChild(f); f.submit(); document.body.removeChild(f);
}
</script>
</head>
<body>
<a href="msglist.aspx">返回列表</a>
<form id="form1" runat="server">
<table>
<tr><th>#</th><th>标题</th><th>描述</th><th>图片地址</th><th>链接地址</th></tr>
<% for (int i = 0; i < 10; i++) { %>
<tr><td><%= i + 1 %></td>
<td><input type="text" name="title" value="<%= HttpUtility.HtmlAttributeEncode(title[i]) %>" /></td>
<td><input type="text" name="description" value="<%= HttpUtility.HtmlAttributeEncode(description[i]) %>" /></td>
<td><input type="text" name="picurl" value="<%= HttpUtility.HtmlAttributeEncode(picurl[i]) %>" /></td>
<td><input type="text" name="url" value="<%= HttpUtility.HtmlAttributeEncode(url[i]) %>" /></td></tr>
<% } %>
</table>
关键字（多个用逗号分隔）：<asp:TextBox ID="keyword" runat="server" /><br />
<asp:Button ID="bt_ok" runat="server" Text="保存" OnClick="bt_ok_Click" />
<input type="button" value="预览" onclick="preview()" />
</form>
</body>
</html>
