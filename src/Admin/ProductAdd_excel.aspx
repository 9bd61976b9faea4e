<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.ProductAdd_excel" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>Excel 导入商品</title></head>
<body>
<form id="Form1" runat="server" enctype="multipart/form-data">
    <p>Excel 文件（.xls，工作表 Sheet1，第一行为标题，每行一件商品，21 列：名称、编号、品牌、简介、单位、重量、市场价、会员价、描述、库存、
        出售、推荐、热卖、特价、打折、允许评论（是/否）、最少购买量、分类ID、商品图片、缩略图、库存警告数量）：</p>
    <p><input type="file" id="excel1" runat="server" /> <asp:Button ID="btnUpload" runat="server" Text="导入" /></p>
    <p><asp:Label ID="Label1" runat="server" /></p>
</form>
</body>
</html>
