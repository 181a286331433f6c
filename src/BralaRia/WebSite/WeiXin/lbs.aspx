<%@ Page Language="C#" Inherits="WeiXinWeb.WeiXin.lbs" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>周边</title></head>
<body>
<form id="form1" runat="server"></form>
</body>
</html>
