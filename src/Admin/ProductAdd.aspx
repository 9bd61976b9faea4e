<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.ProductAdd" ValidateRequest="false" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="MeltaRo" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>添加商品</title>
<script type="text/javascript">
function SetThumbnail() {
    var fromBig = document.getElementById('cbxFromBigPic').checked;
    document.getElementById('File1').disabled = fromBig;
    document.getElementById('txtPicWidth').disabled = !fromBig;
}
function CheckAlert() { document.getElementById('txtMininum').disabled = !document.getElementById('cbxNeedAlert').checked; }
function SelectFieldValue(i) {
    var item = document.getElementById('field' + i);
    var list = item.getElementsByTagName('select')[0];
    if (list.value != '0') item.getElementsByTagName('input')[0].value = list.value;
}
function ManageCustomFields(pid) { window.open('ProductCustomField.aspx?ProductID=' + pid, 'customfields', 'width=640,height=480,scrollbars=yes'); }
</script>
</head>
<body>
<form id="Form1" runat="server" enctype="multipart/form-data">
    <h3><asp:Label ID="lblTitleInfo" runat="server" Text="添加商品" /></h3>
    <table>
        <tr><td>商品名称*</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
        <tr><td>商品分类*</td><td><asp:ListBox ID="lbxCategories" runat="server" SelectionMode="Multiple" Rows="6" AutoPostBack="true" /></td></tr>
        <tr><td>商品编号</td><td><asp:TextBox ID="txtProductNo" runat="server" /></td></tr>
        <tr><td>品牌</td><td><asp:TextBox ID="txtBrand" runat="server" /></td></tr>
        <tr><td>商品字段</td><td>
            <asp:DataList ID="dlProductFields" runat="server" DataKeyField="FieldID">
                <ItemTemplate><span id="field<%# Container.ItemIndex %>"><%# Eval("FieldName") %>：
                    <asp:DropDownList ID="ddlFieldValues" runat="server" /> <asp:TextBox ID="txtFieldValue" runat="server" /></span></ItemTemplate>
            </asp:DataList></td></tr>
        <tr><td>附加选项</td><td><asp:Label ID="lblCustomField" runat="server" /></td></tr>
        <tr><td>简介</td><td><asp:TextBox ID="txtShortDesc" runat="server" Columns="50" /></td></tr>
        <tr><td>单位*</td><td><asp:TextBox ID="txtUnit" runat="server" Text="件" /></td></tr>
        <tr><td>单位重量</td><td><asp:TextBox ID="txtWeight" runat="server" Text="0" /></td></tr>
        <tr><td>积分</td><td><asp:TextBox ID="txtScore" runat="server" Text="0" /></td></tr>
        <tr><td>市场价*</td><td><asp:TextBox ID="txtMarketPrice" runat="server" /></td></tr>
        <tr><td>会员价*</td><td><asp:TextBox ID="txtMemberPrice" runat="server" /></td></tr>
        <tr><td>最低购买量</td><td><asp:TextBox ID="txtMin" runat="server" Text="1" /></td></tr>
        <tr><td>商品图片</td><td><input type="file" id="File2" runat="server" /></td></tr>
        <tr><td>缩略图</td><td><input type="file" id="File1" runat="server" />
            <asp:CheckBox ID="cbxFromBigPic" runat="server" Text="由商品图片生成，宽度" /> <asp:TextBox ID="txtPicWidth" runat="server" Columns="4" Text="120" /></td></tr>
        <tr><td>水印</td><td><asp:RadioButton ID="rbFontWatermark" runat="server" GroupName="watermark" Text="文字水印" />
            <asp:RadioButton ID="rbPicWatermark" runat="server" GroupName="watermark" Text="图片水印" />
            <asp:RadioButton ID="rbNoWatermark" runat="server" GroupName="watermark" Text="不加水印" Checked="true" /></td></tr>
        <tr><td>相关图片</td><td>
            <asp:DataGrid ID="dgRelatedImgs" runat="server" AutoGenerateColumns="false" DataKeyField="img" ShowHeader="false">
                <Columns>
                    <asp:TemplateColumn><ItemTemplate><img src="../Upload/relatedImgs/<%# Eval("img") %>" alt="" height="40" /> <%# Eval("img") %></ItemTemplate></asp:TemplateColumn>
                    <asp:ButtonColumn CommandName="Delete" Text="删除" ButtonType="PushButton" />
                </Columns>
            </asp:DataGrid>
            <input type="file" name="relatedImg1" /><br /><input type="file" name="relatedImg2" /><br /><input type="file" name="relatedImg3" /></td></tr>
        <tr><td>库存</td><td><asp:TextBox ID="txtStorage" runat="server" Text="0" />
            <asp:CheckBox ID="cbxNeedAlert" runat="server" Text="库存警告，数量" /> <asp:TextBox ID="txtMininum" runat="server" Text="0" Columns="4" /></td></tr>
        <tr><td>属性</td><td>
            <asp:CheckBox ID="cbxForSale" runat="server" Text="出售" Checked="true" />
            <asp:CheckBox ID="cbxIsCard" runat="server" Text="虚拟商品（卡）" />
            <asp:CheckBox ID="cbxCommend" runat="server" Text="推荐" />
            <asp:CheckBox ID="cbxSpecialOffer" runat="server" Text="特价" />
            <asp:CheckBox ID="cbxHot" runat="server" Text="热卖" />
            <asp:CheckBox ID="cbxCanReview" runat="server" Text="允许评论" Checked="true" />
            <asp:CheckBox ID="cbxDiscount" runat="server" Text="会员折扣" Checked="true" /></td></tr>
        <tr><td>商品描述</td><td><FTB:FreeTextBox ID="ftbContent" runat="server" /></td></tr>
        <tr><td>相关商品</td><td>
            <asp:DataGrid ID="dgAbout" runat="server" AutoGenerateColumns="false" DataKeyField="ProductID">
                <Columns>
                    <asp:TemplateColumn>
                        <HeaderTemplate><asp:CheckBox ID="chkAll1" runat="server" /></HeaderTemplate>
                        <ItemTemplate><asp:CheckBox ID="chkItem1" runat="server" /></ItemTemplate>
                    </asp:TemplateColumn>
                    <asp:BoundColumn DataField="Name" HeaderText="已关联的商品" />
                </Columns>
            </asp:DataGrid>
            关键字：<asp:TextBox ID="txtAboutKey" runat="server" /> <asp:Button ID="btnAbout" runat="server" Text="查找商品" />
            <asp:DataGrid ID="dgProductList" runat="server" AutoGenerateColumns="false" DataKeyField="ProductID">
                <Columns>
                    <asp:TemplateColumn>
                        <HeaderTemplate><asp:CheckBox ID="chkAll" runat="server" /></HeaderTemplate>
                        <ItemTemplate><asp:CheckBox ID="chkItem" runat="server" /></ItemTemplate>
                    </asp:TemplateColumn>
                    <asp:BoundColumn DataField="Name" HeaderText="商品" />
                    <asp:BoundColumn DataField="ProductNo" HeaderText="编号" />
                </Columns>
            </asp:DataGrid></td></tr>
    </table>
    <p><asp:Button ID="btnSave" runat="server" Text="保存" />
        <asp:Button ID="btnCancel" runat="server" Text="返回" UseSubmitBehavior="false" OnClientClick="location.href='Product.aspx'; return false;" /></p>
</form>
</body>
</html>
