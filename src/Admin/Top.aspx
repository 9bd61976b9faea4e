<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.Top" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>Top</title></head>
<body>
    <b>MeltaRo 管理中心</b>
    <a href="Main.aspx" target="Main">管理首页</a>
    <a href="../Default.aspx" target="_blank">商城首页</a>
    <a href="../Logout.aspx?type=admin" target="_top">退出</a>
</body>
</html>
