<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.SoftwareLinks" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>下载地址</title></head>
<body>
<form id="Form1" runat="server">
    <h3>下载地址</h3>
    <asp:DataGrid ID="dgLinkList" runat="server" AutoGenerateColumns="false" DataKeyField="LinkID">
        <Columns>
            <asp:TemplateColumn HeaderText="名称">
                <ItemTemplate><asp:TextBox ID="txtLinkName" runat="server" Text='<%# Eval("LinkName") %>' /></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="地址">
                <ItemTemplate><asp:TextBox ID="txtLinkUrl" runat="server" Columns="50" Text='<%# Eval("LinkUrl") %>' /></ItemTemplate>
            </asp:TemplateColumn>
        </Columns>
    </asp:DataGrid>
    <p>名称或地址留空的一行不保存（已有的地址被删除）。</p>
    <asp:Button ID="btnFinish" runat="server" Text="完成" />
</form>
</body>
</html>
