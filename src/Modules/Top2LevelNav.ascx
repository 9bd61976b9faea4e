<%@ Control Language="C#" Inherits="MeltaRo.WebUI.Modules.Top2LevelNav" %>
<div><%= GetNavList() %></div>
