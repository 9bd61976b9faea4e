<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.ShippingPrice" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>配送价格</title></head>
<body>
    <form id="Form1" runat="server">
        <h3>配送价格<asp:Label ID="lblAction" runat="server" /></h3>
        <p>
            <asp:DropDownList ID="ddlArea" runat="server" />
            <asp:DropDownList ID="ddlShipping" runat="server" />
            <asp:Button ID="btnSet" runat="server" Text="设定配送公式" />
        </p>
        <p><asp:Label ID="lblInfo" runat="server" /></p>
        <asp:DataGrid ID="dgShippingPrice" runat="server" AutoGenerateColumns="false" DataKeyField="PriceID">
            <Columns>
                <asp:BoundColumn DataField="AreaName" HeaderText="地区" />
                <asp:TemplateColumn HeaderText="配送公式">
                    <ItemTemplate><asp:TextBox ID="txtExpression" runat="server" Text='<%# Eval("Expression") %>' /></ItemTemplate>
                </asp:TemplateColumn>
                <asp:EditCommandColumn ButtonType="PushButton" EditText="保存此行" />
            </Columns>
        </asp:DataGrid>
        <p><asp:Button ID="btnSave" runat="server" Text="全部保存" Visible="false" /></p>
        <% if (Request.QueryString["ShippingID"] != null) { %><p>公式中 W 重量，P 商品金额，Q 数量；为空时用“<%= GetShippingName() %>”的默认公式。</p><% } %>
    </form>
</body>
</html>
