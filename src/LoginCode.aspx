<%@ Page Language="C#" Inherits="MeltaRo.WebUI.LoginCode" %>
