<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.ProductEdit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>商品修改</title></head>
<body>
    <p>商品在<a href="Product.aspx">商品列表</a>中点击商品名称修改。</p>
</body>
</html>
