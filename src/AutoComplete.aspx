<%@ Page Language="C#" Inherits="MeltaRo.WebUI.AutoComplete" %>
