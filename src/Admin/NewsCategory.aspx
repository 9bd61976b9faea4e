<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.NewsCategory" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>新闻分类</title></head>
<body>
<form id="Form1" runat="server">
    <h3>新闻分类</h3>
    <p><a href="NewsCategory.aspx?Action=Manage">分类列表</a> | <a href="NewsCategory.aspx?Action=Add">添加分类</a> | <a href="News.aspx">新闻管理</a></p>
<% if (("" + Request.QueryString["Action"]).ToLower() == "manage") { %>
    <p><asp:Button ID="btnModifyUp" runat="server" Text="保存修改" /> <asp:Button ID="btnDeleteUp" runat="server" Text="删除选中" /></p>
    <asp:DataGrid ID="dgCategoryList" runat="server" AutoGenerateColumns="false" DataKeyField="CategoryID">
        <Columns>
            <asp:TemplateColumn>
                <HeaderTemplate><asp:CheckBox ID="chkAll" runat="server" /></HeaderTemplate>
                <ItemTemplate><asp:CheckBox ID="chkItem" runat="server" /></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="分类名称">
                <ItemTemplate><%# new string('　', Convert.ToInt32(Eval("Depth"))) %>├<asp:TextBox ID="categoryName" runat="server" Text='<%# Eval("CategoryName") %>' /></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="排序">
                <ItemTemplate><asp:TextBox ID="txtSort" runat="server" Columns="3" Text='<%# Eval("Sort") %>' /></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="启用">
                <ItemTemplate><asp:CheckBox ID="isActive" runat="server" Checked='<%# Convert.ToInt32(Eval("IsActive")) == 1 %>' /></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="操作">
                <ItemTemplate><a href="NewsCategory.aspx?Action=Add&amp;CategoryID=<%# Eval("CategoryID") %>">添加子类</a>
                    <a href="NewsCategory.aspx?Action=Modify&amp;CategoryID=<%# Eval("CategoryID") %>">编辑</a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
        </Columns>
    </asp:DataGrid>
    <p><asp:Button ID="btnModifyDn" runat="server" Text="保存修改" /> <asp:Button ID="btnDeleteDn" runat="server" Text="删除选中" /></p>
<% } else { %>
    <table>
        <tr><td>分类名称：</td><td><asp:TextBox ID="txtCategoryName" runat="server" /></td></tr>
        <tr><td>上级分类：</td><td><asp:DropDownList ID="ddlNewsCategories" runat="server" /></td></tr>
        <tr><td>说明：</td><td><asp:TextBox ID="txtCategoryDesc" runat="server" TextMode="MultiLine" /></td></tr>
        <tr><td>启用：</td><td><asp:CheckBox ID="cbxActive" runat="server" /></td></tr>
        <tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="保存" /> <asp:Button ID="btnBack" runat="server" Text="返回" /></td></tr>
    </table>
<% } %>
</form>
</body>
</html>
