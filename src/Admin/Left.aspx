<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.Left" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>Menu</title></head>
<body>
    <h4>系统设置</h4>
    <ul>
        <% if (IsPowerIncluded("SystemConfig")) { %><li><a href="SystemConfig.aspx" target="Main">系统设置</a></li><% } %>
        <% if (IsPowerIncluded("Template")) { %><li><a href="Template.aspx?Action=Manage" target="Main">模板管理</a></li><% } %>
        <% if (IsPowerIncluded("Email")) { %><li><a href="Email.aspx?type=1" target="Main">邮件模板</a></li><% } %>
        <% if (IsPowerIncluded("Cache")) { %><li><a href="CacheViewer.aspx" target="Main">缓存管理</a></li><% } %>
        <% if (IsPowerIncluded("IP")) { %><li><a href="FiltrateIP.aspx" target="Main">IP 过滤</a></li><% } %>
        <li><a href="SystemBackup.aspx" target="Main">数据备份</a></li>
        <li><a href="VisitStatManage.aspx" target="Main">流量统计设置</a></li>
    </ul>
    <h4>商品管理</h4>
    <ul>
        <% if (IsPowerIncluded("ProductManage")) { %><li><a href="Product.aspx" target="Main">商品列表</a></li><% } %>
        <% if (IsPowerIncluded("ProductManage")) { %><li><a href="ProductAdd.aspx" target="Main">添加商品</a></li><% } %>
        <% if (IsPowerIncluded("ProductManage")) { %><li><a href="ProductAdd_excel.aspx" target="Main">Excel 导入</a></li><% } %>
        <% if (IsPowerIncluded("ProductCategory")) { %><li><a href="Category.aspx" target="Main">商品分类</a></li><% } %>
        <% if (IsPowerIncluded("ProductField")) { %><li><a href="ProductField.aspx" target="Main">商品字段</a></li><% } %>
        <li><a href="Review.aspx?type=product" target="Main">商品评论</a></li>
    </ul>
    <h4>订单管理</h4>
    <ul>
        <% if (IsPowerIncluded("OrderManage")) { %><li><a href="OrderList.aspx" target="Main">订单列表</a></li><% } %>
        <% if (IsPowerIncluded("OrderNumberRule")) { %><li><a href="OrderNumberRule.aspx" target="Main">订单号规则</a></li><% } %>
        <% if (IsPowerIncluded("OrderReview")) { %><li><a href="OrderReview.aspx" target="Main">订单反馈</a></li><% } %>
        <li><a href="SaleState.aspx" target="Main">销售统计</a></li>
    </ul>
    <h4>支付与配送</h4>
    <ul>
        <% if (IsPowerIncluded("Payment")) { %><li><a href="Payment.aspx?Action=Manage" target="Main">支付方式</a></li><% } %>
        <% if (IsPowerIncluded("Currency")) { %><li><a href="Currency.aspx?Action=Manage" target="Main">货币</a></li><% } %>
        <li><a href="Shipping.aspx?Action=Manage" target="Main">配送方式</a></li>
        <li><a href="ShippingArea.aspx?Action=Manage" target="Main">配送地区</a></li>
        <li><a href="ShippingPrice.aspx" target="Main">配送价格</a></li>
        <li><a href="PriceTest.aspx" target="Main">运费测试</a></li>
    </ul>
    <h4>会员管理</h4>
    <ul>
        <% if (IsPowerIncluded("MemberManage")) { %><li><a href="Member.aspx" target="Main">会员列表</a></li><% } %>
        <% if (IsPowerIncluded("MemberManage")) { %><li><a href="MemberAdd.aspx" target="Main">添加会员</a></li><% } %>
        <% if (IsPowerIncluded("MemberGroup")) { %><li><a href="MemberGroup.aspx" target="Main">会员组</a></li><% } %>
        <% if (IsPowerIncluded("AdvancePayment")) { %><li><a href="AdvancePayment.aspx" target="Main">预付款</a></li><% } %>
    </ul>
    <h4>内容管理</h4>
    <ul>
        <li><a href="News.aspx" target="Main">新闻</a></li>
        <li><a href="NewsCategory.aspx?Action=Manage" target="Main">新闻分类</a></li>
        <% if (IsPowerIncluded("Article")) { %><li><a href="Article.aspx" target="Main">文章</a></li><% } %>
        <% if (IsPowerIncluded("ArticleCategory")) { %><li><a href="ArticleCategory.aspx" target="Main">文章分类</a></li><% } %>
        <% if (IsPowerIncluded("Bulletin")) { %><li><a href="Bulletin.aspx" target="Main">公告</a></li><% } %>
        <% if (IsPowerIncluded("Help")) { %><li><a href="Help.aspx" target="Main">帮助</a></li><% } %>
        <% if (IsPowerIncluded("HelpCategory")) { %><li><a href="HelpCategory.aspx" target="Main">帮助分类</a></li><% } %>
        <% if (IsPowerIncluded("Publication")) { %><li><a href="Publication.aspx" target="Main">电子杂志</a></li><% } %>
        <li><a href="CompanyInfo.aspx" target="Main">公司信息</a></li>
        <li><a href="CompanyInfoCat.aspx" target="Main">公司信息分类</a></li>
        <% if (IsPowerIncluded("Link")) { %><li><a href="Link.aspx" target="Main">友情链接</a></li><% } %>
        <% if (IsPowerIncluded("AD")) { %><li><a href="AD.aspx" target="Main">广告</a></li><% } %>
        <% if (IsPowerIncluded("AD")) { %><li><a href="53KF.aspx" target="Main">53KF 在线客服</a></li><% } %>
        <% if (IsPowerIncluded("AD")) { %><li><a href="WQKF.aspx" target="Main">WQ 在线客服</a></li><% } %>
        <% if (IsPowerIncluded("Poll")) { %><li><a href="Poll.aspx" target="Main">调查</a></li><% } %>
    </ul>
    <h4>软件下载</h4>
    <ul>
        <li><a href="Software.aspx" target="Main">软件列表</a></li>
        <li><a href="SoftwareCategory.aspx?Action=Manage" target="Main">软件分类</a></li>
        <li><a href="SoftwareConfig.aspx" target="Main">下载设置</a></li>
        <li><a href="SoftwareReview.aspx" target="Main">软件评论</a></li>
    </ul>
    <h4>统计</h4>
    <ul><li><a href="<%= GetUrl(config.StatsLoginUrl) %>" target="Main">流量统计</a></li></ul>
</body>
</html>
