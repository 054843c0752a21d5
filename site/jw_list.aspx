<%@ Page Language="C#" AutoEventWireup="true" Inherits="WELVOZA.jw_list" %>
