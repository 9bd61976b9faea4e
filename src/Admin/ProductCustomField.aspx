<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.ProductCustomField" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>附加选项</title>
<script type="text/javascript">
function newCustomField() { document.getElementById('newField').style.display = document.getElementById('ddlCustomFieldNames').value == '0' ? '' : 'none'; }
</script>
</head>
<body>
<form id="Form1" runat="server">
    <asp:DataGrid ID="dgCustomField" runat="server" AutoGenerateColumns="false" DataKeyField="CustomFieldID">
        <Columns>
            <asp:TemplateColumn HeaderText="选项名">
                <ItemTemplate><asp:TextBox ID="CustomField" runat="server" Text='<%# Eval("FieldName") %>' />
                    <asp:CheckBox ID="isMultiple" runat="server" Text="多选" Checked='<%# Convert.ToBoolean(Eval("IsMultiple")) %>' />
                    <asp:CheckBox ID="isCountable" runat="server" Text="计数" Checked='<%# Convert.ToBoolean(Eval("IsCountable")) %>' /></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="选项值（加价）">
                <ItemTemplate>
                    <asp:Repeater ID="rptItems" runat="server" DataSource='<%# GetFieldItems(Eval("CustomFieldID").ToString()) %>'>
                        <ItemTemplate><%# Eval("ItemName") %>（<%# Eval("Price") %>元）<a href="Actions.aspx?Action=DeleteFieldItem&amp;ItemID=<%# Eval("ItemID") %>&amp;pid=<%# Request.QueryString["ProductID"] %>">删除</a><br /></ItemTemplate>
                    </asp:Repeater>
                </ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn>
                <ItemTemplate><asp:Button ID="btnUpdate" runat="server" CommandName="update" Text="修改" />
                    <asp:Button ID="btnDelete" runat="server" CommandName="delete" Text="删除" /></ItemTemplate>
            </asp:TemplateColumn>
        </Columns>
    </asp:DataGrid>
    <h4>添加选项</h4>
    <table>
        <tr><td>选项名</td><td><asp:DropDownList ID="ddlCustomFieldNames" runat="server" />
            <span id="newField"><asp:TextBox ID="txtNewFieldName" runat="server" />
                <asp:CheckBox ID="cbxMultiple" runat="server" Text="多选" /> <asp:CheckBox ID="cbxCountable" runat="server" Text="计数" /></span></td></tr>
        <tr><td>选项值</td><td><asp:DropDownList ID="ddlTypes" runat="server" AutoPostBack="true">
                <asp:ListItem Value="1" Text="输入新值" /><asp:ListItem Value="2" Text="从已有值中选择" /></asp:DropDownList>
            <asp:Panel ID="pnlType1" runat="server">值：<asp:TextBox ID="txtNewFieldValue" runat="server" /> 加价：<asp:TextBox ID="txtPrice" runat="server" Text="0" Columns="6" /></asp:Panel>
            <asp:Panel ID="pnlType2" runat="server" Visible="false"><asp:CheckBoxList ID="cblItems" runat="server" /></asp:Panel></td></tr>
        <tr><td>默认选中</td><td><asp:CheckBox ID="cbxSelected" runat="server" /></td></tr>
        <tr><td>商品编号</td><td><asp:TextBox ID="txtShopProductID" runat="server" Text="0" Columns="6" /></td></tr>
    </table>
    <p><asp:Button ID="btnSubmit" runat="server" Text="添加" /></p>
</form>
</body>
</html>
