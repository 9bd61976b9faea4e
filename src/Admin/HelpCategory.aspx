<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.HelpCategory" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>帮助分类</title></head>
<body>
<form id="Form1" runat="server">
    <h3>帮助分类</h3>
    <p><a href="HelpCategoryAdd.aspx">添加分类</a> | <a href="Help.aspx">帮助管理</a></p>
    <p>删除分类的同时删除该分类下的全部帮助信息。</p>
    <asp:DataGrid ID="dgCategoryList" runat="server" AutoGenerateColumns="false" DataKeyField="ArticleCategoryID">
        <Columns>
            <asp:BoundColumn DataField="CategoryName" HeaderText="分类名称" />
            <asp:BoundColumn DataField="Url" HeaderText="链接" />
            <asp:BoundColumn DataField="Number" HeaderText="信息数" />
            <asp:TemplateColumn HeaderText="导航显示">
                <ItemTemplate><a href="Actions.aspx?Action=ChangeHelpInNav&amp;CatID=<%# Eval("ArticleCategoryID") %>&amp;Status=<%# Convert.ToInt32(Eval("InNav")) %>"><%# Convert.ToInt32(Eval("InNav")) == 1 ? "是" : "否" %></a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="排序">
                <ItemTemplate>
                    <a style="visibility:<%# GetVisibility(Eval("Sort").ToString(), "U") %>" href="Actions.aspx?Action=ChangeHelpSort&amp;CategoryID=<%# Eval("ArticleCategoryID") %>&amp;Type=U">上移</a>
                    <a style="visibility:<%# GetVisibility(Eval("Sort").ToString(), "D") %>" href="Actions.aspx?Action=ChangeHelpSort&amp;CategoryID=<%# Eval("ArticleCategoryID") %>&amp;Type=D">下移</a>
                </ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="编辑">
                <ItemTemplate><a href="HelpCategoryAdd.aspx?CategoryID=<%# Eval("ArticleCategoryID") %>">编辑</a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
        </Columns>
    </asp:DataGrid>
</form>
</body>
</html>
