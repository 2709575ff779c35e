<%@ Page Language="C#" Inherits="Welririx.UI.Web.StartPage" EnableViewState="false" %>
<%-- The host's start page: every applet of the module with an argument box and an Open button. --%>
