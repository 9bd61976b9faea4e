<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Admin.Actions" %>
