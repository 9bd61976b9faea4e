<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.BulletinAdd" ValidateRequest="false" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="MeltaRo" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>公告添加</title></head>
<body>
<form id="Form1" runat="server">
    <h3><asp:Label ID="lbTitle" runat="server" Text="公告添加" /></h3>
    <table>
        <tr><td>标题：</td><td><asp:TextBox ID="txtName" runat="server" Columns="60" /> *</td></tr>
        <tr><td>内容：</td><td><FTB:FreeTextBox ID="ftbContent" runat="server" /></td></tr>
        <tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="保存" /> <asp:Button ID="btnCancel" runat="server" Text="返回" /></td></tr>
    </table>
</form>
</body>
</html>
