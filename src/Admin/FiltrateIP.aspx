<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.FiltrateIP" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>IP 过滤</title></head>
<body>
<form id="Form1" runat="server">
    <h3>IP 过滤</h3>
    <p>禁止访问的 IP：<asp:TextBox ID="txtIP" runat="server" /> <asp:Button ID="btnSubmit" runat="server" Text="添加" /></p>
    <asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false" DataKeyField="FiltrateIPID">
        <Columns>
            <asp:BoundColumn DataField="IP" HeaderText="IP" />
            <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
        </Columns>
    </asp:DataGrid>
</form>
</body>
</html>
