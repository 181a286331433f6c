<%@ Page Language="C#" Inherits="BralaRia.WebSite.WeiXin.msglist00" ValidateRequest="false" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>全部网站回复消息</title></head>
<body>
<a href="ContentTree.aspx">返回</a> <a href="addModTXT.aspx">添加文本回复</a> <a href="addModPIC.aspx">添加图文回复</a>
<form id="form1" runat="server">
网站ID：<asp:TextBox ID="tositeid" runat="server" Width="50" />
类型：<asp:DropDownList ID="DropDownList1" runat="server">
<asp:ListItem Value="">全部</asp:ListItem><asp:ListItem Value="0">文本</asp:ListItem><asp:ListItem Value="1">图文</asp:ListItem>
</asp:DropDownList>
回复：<asp:DropDownList ID="DropDownList2" runat="server">
<asp:ListItem Value="">全部</asp:ListItem><asp:ListItem Value="0">普通</asp:ListItem><asp:ListItem Value="1">加关注时</asp:ListItem><asp:ListItem Value="2">无匹配时</asp:ListItem>
</asp:DropDownList>
内容：<asp:TextBox ID="title" runat="server" />
关键字：<asp:TextBox ID="keyword" runat="server" />
<asp:Button ID="bt_DoSearch" runat="server" Text="搜索" OnClick="bt_DoSearch_Click" />
<asp:DataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnSortCommand="DataGrid1_SortCommand">
<Columns>
<asp:TemplateColumn HeaderText="选"><ItemTemplate><input type="checkbox" name="hidHangBiaoShis" value="<%# Eval("id") %>" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="id" HeaderText="ID" SortExpression="id" />
<asp:BoundColumn DataField="siteid" HeaderText="网站ID" SortExpression="siteid" />
<asp:TemplateColumn HeaderText="消息" SortExpression="title"><ItemTemplate><%# GetLayout(Eval("msgType").ToString(), Eval("title").ToString(), Eval("description").ToString(), Eval("picUrl").ToString(), Eval("url").ToString()) %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="关键字" SortExpression="keyWord"><ItemTemplate><%# HttpUtility.HtmlEncode(Eval("keyWord").ToString()) %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="回复" SortExpression="defaultType"><ItemTemplate><%# GetDefault(Eval("defaultType").ToString()) %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="addTime" HeaderText="时间" SortExpression="addTime" />
<asp:TemplateColumn HeaderText="操作"><ItemTemplate><a href="<%# (Eval("msgType").ToString() == "1" ? "addModPIC.aspx?id=" : "addModTXT.aspx?id=") + Eval("id") %>">修改</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<button type="submit" name="CommandType" value="del">删除选中</button>
<button type="submit" name="CommandType" value="check">设为加关注时回复</button><br />
<webdiyer:AspNetPager ID="AspNetPager1" runat="server" OnPageChanged="AspNetPager1_PageChanged" />
转到第<asp:TextBox ID="tb_page" runat="server" Width="30" />页，每页<asp:TextBox ID="tb_pagecount" runat="server" Width="30" />条
<asp:Button ID="bt_go" runat="server" Text="GO" OnClick="bt_go_Click" />
</form>
</body>
</html>
