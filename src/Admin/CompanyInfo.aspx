<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.CompanyInfo" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>企业信息</title></head>
<body>
<form id="Form1" runat="server">
    <h3>企业信息</h3>
    <p><a href="CompanyInfoAdd.aspx">添加信息</a> | <a href="CompanyInfoCat.aspx">信息类别</a></p>
    <asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false" DataKeyField="CompanyInfoID">
        <Columns>
            <asp:BoundColumn DataField="InfoTitle" HeaderText="标题" />
            <asp:BoundColumn DataField="CategoryName" HeaderText="类别" />
            <asp:TemplateColumn HeaderText="编辑">
                <ItemTemplate><a href="CompanyInfoAdd.aspx?CompanyInfoID=<%# Eval("CompanyInfoID") %>">编辑</a></ItemTemplate>
            </asp:TemplateColumn>
            <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
        </Columns>
    </asp:DataGrid>
</form>
</body>
</html>
