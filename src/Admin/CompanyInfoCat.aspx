<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.CompanyInfoCat" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>企业信息类别</title></head>
<body>
<form id="Form1" runat="server">
    <h3>企业信息类别</h3>
    <p><a href="CompanyInfoCatAdd.aspx">添加类别</a> | <a href="CompanyInfo.aspx">企业信息</a></p>
    <p>删除类别的同时删除该类别下的全部信息。</p>
    <asp:DataGrid ID="dgCategoryList" runat="server" AutoGenerateColumns="false" DataKeyField="CompanyInfoCatID">
        <Columns>
            <asp:BoundColumn DataField="CategoryName" HeaderText="类别名称" />
            <asp:TemplateColumn HeaderText="编辑">
                <ItemTemplate><a href="CompanyInfoCatAdd.aspx?CategoryID=<%# Eval("CompanyInfoCatID") %>">编辑</a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
        </Columns>
    </asp:DataGrid>
</form>
</body>
</html>
