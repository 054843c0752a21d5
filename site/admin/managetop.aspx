<%@ Page Language="C#" Inherits="WELVOZA.admin.manageTop" %>
<html>
<head>
<meta charset="utf-8" />
<title>管理</title>
<style>.button_down a { text-decoration:none; } .reshow { color:#c00; }</style>
<script type="text/javascript">
function loactionURL(url) { top.frames["sys_main"].location = url; }
function loactionURLtm(url) { top.frames["sys_main"].location = url; }
</script>
</head>
<body>
<%= debugmsg %>
<div id="navi_index" runat="server"></div>
<div id="checkveriframe" runat="server"></div>
</body>
</html>
