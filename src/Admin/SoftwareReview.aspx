<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.SoftwareReview" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>软件评论</title></head>
<body>
    <h3>软件评论</h3>
    <p>软件评论管理尚未提供。</p>
</body>
</html>
