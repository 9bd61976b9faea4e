<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.ProductField" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>商品字段</title>
<script type="text/javascript">
function advsearch() { document.getElementById('advhint').style.display = document.getElementById('cbAddToAdvSearch').checked ? '' : 'none'; }
</script>
</head>
<body>
<form id="Form1" runat="server">
    <asp:DataGrid ID="dgCustomField" runat="server" AutoGenerateColumns="false" DataKeyField="ProductFieldID">
        <Columns>
            <asp:TemplateColumn HeaderText="字段名">
                <ItemTemplate><%# Eval("FieldName") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="fieldName" runat="server" Text='<%# Eval("FieldName") %>' /></EditItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="可选值">
                <ItemTemplate><%# Eval("FieldValues") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="fieldValues" runat="server" Text='<%# Eval("FieldValues") %>' Columns="40" /></EditItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="高级搜索">
                <ItemTemplate><%# Convert.ToBoolean(Eval("IsAdvSearch")) ? "是" : "否" %></ItemTemplate>
                <EditItemTemplate><asp:CheckBox ID="cbxAddToAdvSearch" runat="server" Checked='<%# Convert.ToBoolean(Eval("IsAdvSearch")) %>' /></EditItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="多选">
                <ItemTemplate><%# Convert.ToBoolean(Eval("IsMultiple")) ? "是" : "否" %></ItemTemplate>
                <EditItemTemplate>
                    <asp:RadioButton ID="rbtIsMultiple" runat="server" GroupName="multiple" Text="是" Checked='<%# Convert.ToBoolean(Eval("IsMultiple")) %>' />
                    <asp:RadioButton ID="rbtNotMultiple" runat="server" GroupName="multiple" Text="否" Checked='<%# !Convert.ToBoolean(Eval("IsMultiple")) %>' />
                </EditItemTemplate>
            </asp:TemplateColumn>
            <asp:EditCommandColumn EditText="编辑" UpdateText="保存" CancelText="取消" ButtonType="PushButton" />
            <asp:ButtonColumn CommandName="Delete" Text="删除" ButtonType="PushButton" />
        </Columns>
    </asp:DataGrid>
    <h4>添加字段</h4>
    <table>
        <tr><td>字段名</td><td><asp:TextBox ID="txtFieldName" runat="server" /></td></tr>
        <tr><td>可选值</td><td><asp:TextBox ID="txtFieldValues" runat="server" Columns="40" /> （用逗号分隔）</td></tr>
        <tr><td>高级搜索</td><td><asp:CheckBox ID="cbAddToAdvSearch" runat="server" Text="加入高级搜索" /> <span id="advhint" style="display:none">顾客可在高级搜索中按此字段的值查找商品</span></td></tr>
        <tr><td>多选</td><td><asp:RadioButton ID="rbIsMultiple" runat="server" GroupName="newMultiple" Text="是" />
            <asp:RadioButton ID="rbNotMultiple" runat="server" GroupName="newMultiple" Text="否" Checked="true" /></td></tr>
    </table>
    <p><asp:Button ID="btnSubmit" runat="server" Text="添加" /> <asp:Button ID="btnCancel" runat="server" Text="重填" UseSubmitBehavior="false" OnClientClick="this.form.reset(); return false;" /></p>
</form>
</body>
</html>
