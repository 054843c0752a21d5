<%@ Page Language="C#" AutoEventWireup="false" Inherits="WELVOZA.lib.dalFactoryData.Gather" %>
</body></HTML>
