<%@ Page Language="C#" Inherits="WeiXinWeb.WeiXin.WeiXin" %>
