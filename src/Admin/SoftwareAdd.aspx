<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.SoftwareAdd" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>软件</title></head>
<body>
<form id="Form1" runat="server">
    <h3><asp:Label ID="lblAction" runat="server" /><%= Request.QueryString["SoftID"] == null ? "添加" : "编辑" %>软件</h3>
    <table>
        <tr><td>软件名称：</td><td><asp:TextBox ID="txtSoftwareName" runat="server" /> 版本：<asp:TextBox ID="txtSoftwareVersion" runat="server" /></td></tr>
        <tr><td>分类：</td><td><asp:DropDownList ID="ddlSoftCategories" runat="server" /></td></tr>
        <tr><td>大小：</td><td><asp:TextBox ID="txtSoftSize" runat="server" Text="0" />
            <asp:RadioButton ID="rbtKB" runat="server" GroupName="SizeUnit" Text="KB" Checked="true" /> <asp:RadioButton ID="rbtMB" runat="server" GroupName="SizeUnit" Text="MB" /></td></tr>
        <tr><td>运行环境：</td><td><asp:CheckBoxList ID="cblSystems" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>语言：</td><td><asp:CheckBoxList ID="cbxSoftwareLanguages" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>授权方式：</td><td><asp:RadioButtonList ID="rblLicenceType" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>软件类别：</td><td><asp:RadioButtonList ID="rblSoftwareType" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>软件等级：</td><td><asp:RadioButtonList ID="rblSoftwareLevel" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>属性：</td><td><asp:CheckBox ID="cbxCommend" runat="server" Text="推荐" /> <asp:CheckBox ID="cbxTop" runat="server" Text="置顶" /></td></tr>
        <tr><td>作者网站：</td><td><asp:TextBox ID="txtAuthorWebsite" runat="server" /> 作者邮箱：<asp:TextBox ID="txtAuthorEmail" runat="server" /></td></tr>
        <tr><td>注册地址：</td><td><asp:TextBox ID="txtRegisterUrl" runat="server" /></td></tr>
        <tr><td>Logo：</td><td><asp:TextBox ID="txtLogo" runat="server" /> 截图：<asp:TextBox ID="txtImages" runat="server" /></td></tr>
        <tr><td>下载地址：</td><td><asp:TextBox ID="txtLinkNum" runat="server" Columns="3" /> 个
            <a href="#" onclick="window.open('SoftwareLinks.aspx?sid=<%= Request.QueryString["SoftID"] ?? "0" %>&amp;num=' + document.getElementById('txtLinkNum').value, 'links', 'width=600,height=400'); return false;">编辑下载地址</a></td></tr>
        <tr><td>简介：</td><td><asp:TextBox ID="txtSoftwareDesc" runat="server" TextMode="MultiLine" Rows="8" Columns="60" /></td></tr>
        <tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="保存" /> <asp:Button ID="btnBack" runat="server" Text="返回" /></td></tr>
    </table>
</form>
</body>
</html>
