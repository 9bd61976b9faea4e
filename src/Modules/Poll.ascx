<%@ Control Language="C#" Inherits="MeltaRo.WebUI.Modules.Poll" %>
<script type="text/javascript">
function pophtml(id) { window.open('pollView.aspx?pollID=' + id, 'poll', 'resizable=yes,scrollbars=yes,width=500,height=400'); }
</script>
<h3>调查</h3>
<%= GetPoll() %>
