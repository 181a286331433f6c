<%@ Page Language="C#" Inherits="WeiXinWeb.WeiXin.mapShow" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>地图</title></head>
<body>
地图
</body>
</html>
