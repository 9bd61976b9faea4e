<%@ Page Language="C#" Inherits="MeltaRo.WebUI.CallbackYeepay" %>
