<%@ Page Language="C#" Inherits="BralaRia.WebSite.WeiXin.MsgReceivelist00" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>全部网站收到的消息</title></head>
<body>
<a href="ContentTree.aspx">返回</a>
<form id="form1" runat="server">
网站ID：<asp:TextBox ID="tositeid" runat="server" Width="50" />
类型：<asp:DropDownList ID="DropDownList1" runat="server">
<asp:ListItem Value="">全部</asp:ListItem><asp:ListItem Value="0">文本</asp:ListItem><asp:ListItem Value="1">图片</asp:ListItem><asp:ListItem Value="2">语音</asp:ListItem>
</asp:DropDownList>
内容：<asp:TextBox ID="keyword" runat="server" />
<asp:Button ID="bt_DoSearch" runat="server" Text="搜索" OnClick="bt_DoSearch_Click" />
<asp:DataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnSortCommand="DataGrid1_SortCommand">
<Columns>
<asp:TemplateColumn HeaderText="选"><ItemTemplate><input type="checkbox" name="hidHangBiaoShis" value="<%# Eval("id") %>" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="id" HeaderText="ID" SortExpression="id" />
<asp:BoundColumn DataField="siteid" HeaderText="网站ID" SortExpression="siteid" />
<asp:TemplateColumn HeaderText="微信ID" SortExpression="weixinID"><ItemTemplate><%# HttpUtility.HtmlEncode(Eval("weixinID").ToString()) %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="昵称" SortExpression="nickname"><ItemTemplate><%# HttpUtility.HtmlEncode(Eval("nickname").ToString()) %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="content" HeaderText="内容" SortExpression="content" />
<asp:TemplateColumn HeaderText="类型" SortExpression="msgType"><ItemTemplate><%# Eval("msgType").ToString() == "1" ? "图片" : Eval("msgType").ToString() == "2" ? "语音" : "文本" %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="addtime" HeaderText="时间" SortExpression="addtime" />
<asp:BoundColumn DataField="Replay" HeaderText="回复" />
<asp:TemplateColumn HeaderText="操作"><ItemTemplate><a href="Replay.aspx?id=<%# Eval("id") %>">回复</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<button type="submit" name="CommandType" value="del">删除选中</button><br />
<webdiyer:AspNetPager ID="AspNetPager1" runat="server" OnPageChanged="AspNetPager1_PageChanged" />
转到第<asp:TextBox ID="tb_page" runat="server" Width="30" />页，每页<asp:TextBox ID="tb_pagecount" runat="server" Width="30" />条
<asp:Button ID="bt_go" runat="server" Text="GO" OnClick="bt_go_Click" />
</form>
</body>
</html>
