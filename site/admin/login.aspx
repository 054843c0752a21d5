<%@ Page Language="C#" Inherits="WELVOZA.admin.login" %>
<html>
<head><meta charset="utf-8" /><title>管理员登录</title></head>
<body>
<form id="form1" runat="server">
<div id="msg" runat="server"></div>
用户名 <input type="text" name="UserName" /><br />
密码 <input type="password" name="PassWord" /><br />
<input type="submit" value="登录" />
</form>
</body>
</html>
