<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.PriceTest" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>运费测试</title></head>
<body>
    <form id="Form1" runat="server">
        <h3>运费测试<asp:Label ID="lbTitle" runat="server" /></h3>
        <table>
            <tr><td>地区：</td><td><asp:DropDownList ID="ddlTopAreas" runat="server" AutoPostBack="true" /><asp:DropDownList ID="ddlSubAreas" runat="server" /></td></tr>
            <tr><td>商品金额：</td><td><asp:TextBox ID="txtPrice" runat="server" Text="0" /></td></tr>
            <tr><td>重量：</td><td><asp:TextBox ID="txtWeight" runat="server" Text="0" /></td></tr>
            <tr><td>数量：</td><td><asp:TextBox ID="txtQuantity" runat="server" Text="1" /></td></tr>
        </table>
        <p><asp:Button ID="btnTest" runat="server" Text="计算运费" /></p>
        <table border="1">
            <tr><th>配送方式</th><th>运费</th></tr>
            <% var shippings = new MeltaRo.Utility.ShippingDB().GetShippings();
               while (shippings.Read()) { %>
            <tr><td><%= shippings.GetString(1) %></td><td><%= GetShippingPrice(shippings.GetInt32(0)) %></td></tr>
            <% }
               shippings.Close(); %>
        </table>
    </form>
</body>
</html>
