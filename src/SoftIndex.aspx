<%@ Page Language="C#" Inherits="MeltaRo.WebUI.SoftIndex" %>
<script runat="server">
    // the download links of a software, each through SoftLink.aspx
    public string GetSoftLinks(object softID)
    {
        string links = "";
        var dr = new MeltaRo.Utility.SoftLinkDB().GetSoftLinks(Convert.ToInt32(softID));
        while (dr.Read())
            links += " <a href='SoftLink.aspx?ID=" + dr["LinkID"] + "'>" + dr["LinkName"] + "</a>";
        dr.Close();
        return links;
    }
</script>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteTitle %> - 软件下载</title>
</head>
<body>
    <p><a href="Default.aspx"><%= GetResourceString("Home") %></a> → 软件下载</p>
    <% BindTopList(); %>
    <asp:DataList ID="dlTopList" runat="server" DataKeyField="CategoryID">
        <ItemTemplate>
            <h3><%# Eval("CategoryName") %></h3>
            <asp:Repeater ID="rptChild" runat="server">
                <ItemTemplate><p><%# Eval("SoftName") %> <%# Eval("SoftVer") %> (<%# Eval("SoftSize") %> KB)<%# GetSoftLinks(Eval("SoftID")) %></p></ItemTemplate>
            </asp:Repeater>
        </ItemTemplate>
    </asp:DataList>
</body>
</html>
