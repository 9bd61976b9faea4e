<%@ Page Language="C#" Inherits="MeltaRo.WebUI.Alipay_Notify" %>
