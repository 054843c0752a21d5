<%@ Application Language="C#" Inherits="WELVOZA.Global" %>
