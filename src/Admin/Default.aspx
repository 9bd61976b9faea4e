<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin._Default" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= config.SiteName %> 管理中心</title>
</head>
<frameset rows="60,*" frameborder="0">
    <frame name="Top" src="Top.aspx" scrolling="no" noresize="noresize" />
    <frameset cols="180,*">
        <frame name="Left" src="Left.aspx" />
        <frame name="Main" src="Main.aspx" />
    </frameset>
</frameset>
</html>
