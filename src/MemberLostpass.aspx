<%@ Page Language="C#" Inherits="MeltaRo.WebUI.MemberLostpass" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %> - <%= GetTitle() %></title>
</head>
<body>
    <form id="Form1" runat="server">
        <% BindTopNav(); %>
        <asp:DataList ID="dlTopNav" runat="server" RepeatDirection="Horizontal">
            <ItemTemplate><%# GetNavLink(Eval("CategoryID").ToString(), Eval("Name").ToString(), Eval("Url").ToString()) %></ItemTemplate>
        </asp:DataList>
        <h3><%= GetTitle() %></h3>
        <% if (Request.QueryString["Step"] != "2") { %>
        <p>用户名：<asp:TextBox ID="txtAccount" runat="server" /> <asp:Button ID="btnSubmit" runat="server" Text="下一步" /></p>
        <% } else { %>
        <p>密码问题：<%= Server.HtmlEncode(Convert.ToString(Session["LostPWQuestion"])) %></p>
        <p>问题答案：<asp:TextBox ID="txtAnswer" runat="server" /></p>
        <p>新密码：<asp:TextBox ID="txtPW" runat="server" TextMode="Password" /></p>
        <p><asp:Button ID="btnSend" runat="server" Text="提交" /></p>
        <% } %>
        <div><%= GetNavList() %></div>
    </form>
</body>
</html>
