<%@ Page Language="C#" Inherits="MeltaRo.WebUI.SoftLink" %>
