<%@ Page Language="C#" Inherits="MeltaRo.WebUI.pollView" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %> - <%= GetResourceString("PollResult") %></title>
</head>
<body>
    <%= GetPollResult() %>
    <p><a href="javascript:window.close()">关闭</a></p>
</body>
</html>
