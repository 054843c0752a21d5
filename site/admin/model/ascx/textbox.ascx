<%@ Control Language="C#" Inherits="WELVOZA.admin.model.textbox" %>
<asp:TextBox ID="txt" runat="server" />
