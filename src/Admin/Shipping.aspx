<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.Shipping" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>配送方式</title></head>
<body>
    <form id="Form1" runat="server">
        <h3><asp:Label ID="lblAction" runat="server" /></h3>
        <p><a href="Shipping.aspx?Action=Manage">配送方式管理</a> | <a href="Shipping.aspx?Action=Add">添加配送方式</a> | <a href="ShippingPrice.aspx">配送价格</a></p>
        <% if (Request.QueryString["Action"] == "Manage") { %>
        <asp:DataGrid ID="dgShipping" runat="server" AutoGenerateColumns="false" DataKeyField="ShippingID">
            <Columns>
                <asp:BoundColumn DataField="Name" HeaderText="名称" />
                <asp:BoundColumn DataField="Price" HeaderText="默认价格公式" />
                <asp:BoundColumn DataField="Description" HeaderText="说明" />
                <asp:TemplateColumn HeaderText="修改">
                    <ItemTemplate><a href="Shipping.aspx?Action=Modify&amp;ShippingID=<%# Eval("ShippingID") %>">修改</a></ItemTemplate>
                </asp:TemplateColumn>
                <asp:ButtonColumn ButtonType="PushButton" CommandName="Delete" Text="删除" />
            </Columns>
        </asp:DataGrid>
        <% } else { %>
        <table>
            <tr><td>名称：</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
            <tr><td>默认价格公式：</td><td><asp:TextBox ID="txtPrice" runat="server" /> W 重量，P 商品金额，Q 数量，C 向上取整（仅 SQL Server）</td></tr>
            <tr><td>说明：</td><td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" Rows="3" Columns="50" /></td></tr>
        </table>
        <p><asp:Button ID="btnSave" runat="server" Text="保存" /> <asp:Button ID="btnCancel" runat="server" Text="取消" /></p>
        <p>
            试算：重量 <asp:TextBox ID="txtWeight" runat="server" Columns="6" Text="0" />
            金额 <asp:TextBox ID="txtTotalPrice" runat="server" Columns="6" Text="0" />
            数量 <asp:TextBox ID="txtQuantity" runat="server" Columns="4" Text="1" />
            <asp:Button ID="btnCount" runat="server" Text="计算" />
        </p>
        <% } %>
    </form>
</body>
</html>
