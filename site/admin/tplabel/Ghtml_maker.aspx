<%@ Page Language="C#" AutoEventWireup="true" Inherits="WELVOZA.lib.dalFactoryData.Ghtml_maker" %>
<html>
<head><meta charset="utf-8" /><title>生成html</title></head>
<body>
<form id="form1" runat="server">
<asp:ListBox ID="sitei" runat="server" />
<asp:Button ID="b_index" runat="server" Text="生成首页" OnClick="make_index" /><br />
<asp:ListBox ID="classi" runat="server" Rows="8" />
<asp:Button ID="b_class" runat="server" Text="生成栏目页" OnClick="make_class" /><br />
<asp:ListBox ID="classi2" runat="server" Rows="8" />
<asp:Button ID="b_view" runat="server" Text="生成内容页" OnClick="make_view" />
<asp:Button ID="b_view_wei" runat="server" Text="生成未生成的内容页" OnClick="make_view_wei" />
</form>
</body>
</html>
