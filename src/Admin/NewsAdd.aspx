<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.NewsAdd" ValidateRequest="false" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="MeltaRo" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>新闻</title></head>
<body>
<form id="Form1" runat="server" enctype="multipart/form-data">
    <h3><asp:Label ID="lblAction" runat="server" Text="添加" />新闻</h3>
    <table>
        <tr><td>标题：</td><td><asp:TextBox ID="txtTitle" runat="server" Columns="60" /> * <asp:CheckBox ID="ckIsFormatRed" runat="server" Text="标题红色加粗" /></td></tr>
        <tr><td>分类：</td><td><asp:DropDownList ID="ddlNewsCategories" runat="server" /></td></tr>
        <tr><td>关键字：</td><td><asp:TextBox ID="txtKeys" runat="server" /></td></tr>
        <tr><td>作者：</td><td><asp:TextBox ID="txtAuthor" runat="server" /></td></tr>
        <tr><td>来源：</td><td><asp:TextBox ID="txtFrom" runat="server" /></td></tr>
        <tr><td>属性：</td><td><asp:CheckBox ID="cbxIsTop" runat="server" Text="置顶" /> <asp:CheckBox ID="cbxIsBest" runat="server" Text="推荐" /></td></tr>
        <tr><td>图片：</td><td><input type="file" id="File1" runat="server" />（.gif 或 .jpg）</td></tr>
        <tr><td>内容：</td><td><FTB:FreeTextBox ID="ftbContent" runat="server" /></td></tr>
        <tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="保存" /> <asp:Button ID="btnBack" runat="server" Text="返回" /></td></tr>
    </table>
</form>
</body>
</html>
