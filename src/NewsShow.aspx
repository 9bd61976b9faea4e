<%@ Page Language="C#" Inherits="MeltaRo.WebUI.NewsShow" %>
<%@ Register TagPrefix="uc" TagName="NewsCatNav" Src="~/Modules/NewsCatNav.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %> - <%= article.Title %></title>
</head>
<body>
    <p><a href="Default.aspx"><%= GetResourceString("Home") %></a> → <%= category.CategoryName %></p>
    <table>
        <tr>
            <td valign="top"><uc:NewsCatNav ID="NewsCatNav1" runat="server" /></td>
            <td valign="top">
                <h2><%= article.Title %></h2>
                <p><%= article.Writer %> <%= article.ArticleFrom %></p>
                <div><%= article.Content %></div>
            </td>
        </tr>
    </table>
</body>
</html>
