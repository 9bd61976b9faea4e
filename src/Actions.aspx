<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Actions" %>
