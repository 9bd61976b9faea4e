<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.SoftwareConfig" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>下载设置</title></head>
<body>
<form id="Form1" runat="server">
    <h3>下载设置</h3>
    <p>各选项之间用英文逗号分隔。</p>
    <table>
        <tr><td>下载频道名称：</td><td><asp:TextBox ID="txtSiteName" runat="server" /></td></tr>
        <tr><td>授权方式：</td><td><asp:TextBox ID="txtLicenceType" runat="server" Columns="60" /></td></tr>
        <tr><td>软件语言：</td><td><asp:TextBox ID="txtSoftwareLanguage" runat="server" Columns="60" /></td></tr>
        <tr><td>软件类别：</td><td><asp:TextBox ID="txtSoftwareType" runat="server" Columns="60" /></td></tr>
        <tr><td>运行环境：</td><td><asp:TextBox ID="txtSystem" runat="server" Columns="60" /></td></tr>
        <tr><td>默认运行环境：</td><td><asp:TextBox ID="txtDefaultSystem" runat="server" Columns="60" /></td></tr>
        <tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="保存" /> <asp:Button ID="btnCancel" runat="server" Text="重填" /></td></tr>
    </table>
</form>
</body>
</html>
