<%@ Page Language="C#" Inherits="WELVOZA.search" %>
<html>
<head><meta charset="utf-8" /><title><%= Server.HtmlEncode(titlep) %></title></head>
<body>
<form action="search.aspx" method="get">
<input type="text" name="key" value="<%= Server.HtmlEncode(keya) %>" /> <input type="submit" value="搜索" />
</form>
<% if (findnum != null) { %><div id="findnum">找到相关结果 <%= findnum %> 个，用时 <%= timeset %> 秒</div><% } %>
<div id="notfind"><%= notfinddivtext %></div>
<asp:Repeater id="main" runat="server"><ItemTemplate>
<div class="item" id="item_<%# Eval("id") %>"><h3><%# set_red1(Eval("n_title").ToString()) %></h3><p><%# set_red2(Eval("n_cont").ToString()) %></p></div>
</ItemTemplate></asp:Repeater>
<div id="pager"><%= fenye_html %></div>
<asp:Repeater id="pic" runat="server"><HeaderTemplate><ul id="pic"></HeaderTemplate><ItemTemplate><li><%# set_red3(Eval("n_title").ToString()) %></li></ItemTemplate><FooterTemplate></ul></FooterTemplate></asp:Repeater>
<asp:Repeater id="xiangguan" runat="server"><HeaderTemplate><div id="xiangguan">相关搜索：</HeaderTemplate><ItemTemplate><a href="search.aspx?key=<%# Server.UrlEncode(Eval("keyword").ToString()) %>"><%# Server.HtmlEncode(Eval("keyword").ToString()) %></a> </ItemTemplate><FooterTemplate></div></FooterTemplate></asp:Repeater>
</body>
</html>
