<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.WQREG" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>在线客服注册说明</title></head>
<body>
    <h3>WQ 在线客服：如何获得代码</h3>
    <ol>
        <li>到在线客服服务商的网站注册一个账号，填写本店的网址 <%= config.SiteUrl %>。</li>
        <li>在服务商的管理后台生成客服图标代码并复制下来。</li>
        <li>回到 <a href="WQKF.aspx">在线客服代码</a> 页粘贴并保存，商城各页即显示客服图标。</li>
    </ol>
</body>
</html>
