<%@ Page Language="C#" Inherits="MeltaRo.WebUI.AlipayReceive" %>
