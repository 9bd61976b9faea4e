<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.VisitStat" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>流量统计</title></head>
<body>
    <h3>流量统计</h3>
    <p>还没有设置流量统计工具的登录地址。请到 <a href="VisitStatManage.aspx">流量统计设置</a> 选择统计工具，填写统计代码和登录地址。</p>
</body>
</html>
