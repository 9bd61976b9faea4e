<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.SystemBackup" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>数据备份</title></head>
<body>
<form id="Form1" runat="server">
    <h3>数据备份与恢复</h3>
    <p>文件路径（相对网站根目录）：<asp:TextBox ID="txtFilePath" runat="server" Columns="50" /></p>
    <p><asp:Button ID="btnBackupDB" runat="server" Text="备份数据库" />
       <asp:Button ID="btnRestoreDB" runat="server" Text="从此文件恢复数据库" OnClientClick="return confirm('恢复将覆盖现有数据，确定吗？');" />
       <asp:Button ID="btnCompress" runat="server" Text="压缩数据库" Visible="false" /></p>
</form>
</body>
</html>
