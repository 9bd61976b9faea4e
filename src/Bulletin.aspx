<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Bulletin" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %> - <%= article.Title %></title>
</head>
<body>
    <% BindTopNav(); %>
    <asp:DataList ID="dlTopNav" runat="server" RepeatDirection="Horizontal">
        <ItemTemplate><%# GetNavLink(Eval("CategoryID").ToString(), Eval("Name").ToString(), Eval("Url").ToString()) %></ItemTemplate>
    </asp:DataList>
    <p><a href="Default.aspx"><%= GetResourceString("Home") %></a></p>
    <table>
        <tr>
            <td valign="top"><%= GetNavList() %></td>
            <td valign="top">
                <h2><%= article.Title %></h2>
                <p><%= article.AddTime %></p>
                <div><%= article.Content %></div>
            </td>
        </tr>
    </table>
</body>
</html>
