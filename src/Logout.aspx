<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Logout" %>
