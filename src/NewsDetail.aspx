<%@ Page Language="C#" Inherits="MeltaRo.WebUI.NewsDetail" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %> - <%= article.Title %></title>
</head>
<body>
    <p><a href="Default.aspx"><%= GetResourceString("Home") %></a></p>
    <h2><%= article.Title %></h2>
    <p><%= article.AddTime %></p>
    <div><%= article.Content %></div>
</body>
</html>
