<%@ Page Language="C#" Inherits="MeltaRo.WebUI.AJAX" %>
