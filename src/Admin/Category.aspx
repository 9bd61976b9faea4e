<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.Category" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>商品分类</title></head>
<body>
<form id="Form1" runat="server">
    <p><a href="CategoryAdd.aspx">添加分类</a></p>
    <asp:DataGrid ID="dgCategoryList" runat="server" AutoGenerateColumns="false" DataKeyField="CategoryID">
        <Columns>
            <asp:TemplateColumn HeaderText="分类">
                <ItemTemplate><%# new string('　', Convert.ToInt32(Eval("Depth"))) %>├<a href="CategoryAdd.aspx?CategoryID=<%# Eval("CategoryID") %>"><%# Eval("Name") %></a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="排序">
                <ItemTemplate>
                    <a style="visibility:<%# GetVisibility(Eval("Sort").ToString(), Eval("ParentID").ToString(), "U") %>" href="Actions.aspx?Action=ChangeCatSort&amp;CatID=<%# Eval("CategoryID") %>&amp;Type=U">上移</a>
                    <a style="visibility:<%# GetVisibility(Eval("Sort").ToString(), Eval("ParentID").ToString(), "D") %>" href="Actions.aspx?Action=ChangeCatSort&amp;CatID=<%# Eval("CategoryID") %>&amp;Type=D">下移</a>
                </ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="开关">
                <ItemTemplate>
                    <a href="Actions.aspx?Action=ChangeInNav&amp;CatID=<%# Eval("CategoryID") %>&amp;Status=<%# Eval("InNav") %>">导航:<%# Convert.ToBoolean(Eval("InNav")) ? "是" : "否" %></a>
                    <a href="Actions.aspx?Action=ChangeInBar&amp;CatID=<%# Eval("CategoryID") %>&amp;Status=<%# Eval("InBar") %>">导航栏:<%# Convert.ToBoolean(Eval("InBar")) ? "是" : "否" %></a>
                    <a href="Actions.aspx?Action=ChangeIsShow&amp;CatID=<%# Eval("CategoryID") %>&amp;Status=<%# Eval("IsShow") %>">显示:<%# Convert.ToBoolean(Eval("IsShow")) ? "是" : "否" %></a>
                    <a href="Actions.aspx?Action=ChangeCatActive&amp;CatID=<%# Eval("CategoryID") %>&amp;Status=<%# Eval("IsActive") %>">启用:<%# Convert.ToBoolean(Eval("IsActive")) ? "是" : "否" %></a>
                </ItemTemplate>
            </asp:TemplateColumn>
            <asp:ButtonColumn CommandName="Delete" Text="删除" ButtonType="PushButton" />
        </Columns>
    </asp:DataGrid>
</form>
</body>
</html>
