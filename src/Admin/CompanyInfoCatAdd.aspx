<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.CompanyInfoCatAdd" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>企业信息类别添加</title></head>
<body>
<form id="Form1" runat="server">
    <h3><asp:Label ID="lbTitle" runat="server" Text="企业信息类别添加" /></h3>
    <table>
        <tr><td>分类名称：</td><td><asp:TextBox ID="txtName" runat="server" /> *</td></tr>
        <tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="保存" /> <asp:Button ID="btnCancel" runat="server" Text="返回" /></td></tr>
    </table>
</form>
</body>
</html>
