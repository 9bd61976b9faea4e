<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.ShippingArea" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>配送地区</title></head>
<body>
    <form id="Form1" runat="server">
        <h3><asp:Label ID="lblAction" runat="server" /></h3>
        <p><a href="ShippingArea.aspx?Action=Manage">配送地区管理</a> | <a href="ShippingArea.aspx?Action=Add">添加配送地区</a></p>
        <% if (Request.QueryString["Action"] == "Manage") { %>
        <asp:DataGrid ID="dgShippingArea" runat="server" AutoGenerateColumns="false" DataKeyField="ShippingAreaID">
            <Columns>
                <asp:BoundColumn DataField="Name" HeaderText="名称" />
                <asp:BoundColumn DataField="Code" HeaderText="代码" />
                <asp:BoundColumn DataField="Description" HeaderText="说明" />
                <asp:TemplateColumn HeaderText="修改">
                    <ItemTemplate><a href="ShippingArea.aspx?Action=Modify&amp;ShippingAreaID=<%# Eval("ShippingAreaID") %>">修改</a></ItemTemplate>
                </asp:TemplateColumn>
                <asp:ButtonColumn ButtonType="PushButton" CommandName="Delete" Text="删除" />
            </Columns>
        </asp:DataGrid>
        <% } else { %>
        <table>
            <tr><td>名称：</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
            <tr><td>代码：</td><td><asp:TextBox ID="txtCode" runat="server" /> 订单号中的 {Area}</td></tr>
            <tr><td>上级地区：</td><td><asp:DropDownList ID="ddlArea" runat="server" /><asp:Label ID="lblNotify" runat="server" /></td></tr>
            <tr><td>说明：</td><td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" Rows="3" Columns="50" /></td></tr>
        </table>
        <p><asp:Button ID="btnSave" runat="server" Text="保存" /> <asp:Button ID="btnCancel" runat="server" Text="取消" /></p>
        <% } %>
    </form>
</body>
</html>
