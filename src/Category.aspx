<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Category" %>
<%@ Register TagPrefix="uc" TagName="Top2LevelNav" Src="~/Modules/Top2LevelNav.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %></title>
</head>
<body>
    <p><a href="Default.aspx"><%= GetResourceString("Home") %></a> → <a href="List.aspx"><%= GetResourceString("AllProducts") %></a></p>
    <uc:Top2LevelNav ID="Top2LevelNav1" runat="server" />
</body>
</html>
