<%@ Control Language="C#" Inherits="MeltaRo.WebUI.Modules.NewsList" %>
<h3>公告</h3>
<div><%= GetNews(1, config.BulletinSizeInIndex) %></div>
