<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Com" %>
