<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.Link" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>友情链接</title></head>
<body>
<form id="Form1" runat="server">
    <h3>友情链接</h3>
    <p><a href="Link.aspx">全部</a> | <a href="Link.aspx?type=pass">已审核</a> | <a href="Link.aspx?type=nopass">待审核</a> | <a href="LinkAdd.aspx">添加链接</a></p>
    <asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false" DataKeyField="LinkID">
        <Columns>
            <asp:TemplateColumn HeaderText="网站名称">
                <ItemTemplate><a href="<%# HttpUtility.HtmlEncode(Eval("Url").ToString()) %>" target="_blank"><%# Eval("Name") %></a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="Logo">
                <ItemTemplate><%# GetLogo(Eval("Url").ToString(), Eval("Logo").ToString()) %></ItemTemplate>
            </asp:TemplateColumn>
            <asp:BoundColumn DataField="Remark" HeaderText="说明" />
            <asp:TemplateColumn HeaderText="首页显示">
                <ItemTemplate><a href="Actions.aspx?Action=ChangeLinkHome&amp;LinkID=<%# Eval("LinkID") %>&amp;Status=<%# Convert.ToInt32(Eval("Home")) == 1 ? "1" : "0" %>&amp;passType=<%= Request.QueryString["type"] %>"><%# Convert.ToInt32(Eval("Home")) == 1 ? "是" : "否" %></a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="链接栏显示">
                <ItemTemplate><a href="Actions.aspx?Action=ChangeLinkInNav&amp;LinkID=<%# Eval("LinkID") %>&amp;Status=<%# Convert.ToInt32(Eval("InNav")) == 1 ? "1" : "0" %>&amp;passType=<%= Request.QueryString["type"] %>"><%# Convert.ToInt32(Eval("InNav")) == 1 ? "是" : "否" %></a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="排序">
                <ItemTemplate>
                    <a style="visibility:<%# GetVisibility(Eval("Sort").ToString(), "U") %>" href="Actions.aspx?Action=ChangeLinkSort&amp;LinkID=<%# Eval("LinkID") %>&amp;Type=U&amp;passType=<%= Request.QueryString["type"] %>">上移</a>
                    <a style="visibility:<%# GetVisibility(Eval("Sort").ToString(), "D") %>" href="Actions.aspx?Action=ChangeLinkSort&amp;LinkID=<%# Eval("LinkID") %>&amp;Type=D&amp;passType=<%= Request.QueryString["type"] %>">下移</a>
                </ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="编辑">
                <ItemTemplate><a href="LinkAdd.aspx?LinkID=<%# Eval("LinkID") %>&amp;type=<%= Request.QueryString["type"] %>">编辑</a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
        </Columns>
    </asp:DataGrid>
</form>
</body>
</html>
