<%@ Page Language="C#" Inherits="BralaRia.WebSite.WeiXin.help" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>帮助</title></head>
<body>
关注者发送“帐号”取得会员ID与登录地址，发送“密码+XXXX”重置密码。
</body>
</html>
