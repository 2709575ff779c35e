<%@ Page Language="C#" Inherits="Welririx.UI.Web.HostPage" %>
<%-- The host's generic page: an applet's .ascx view (Host.aspx?applet=ID), or the plain page of an applet of another module. --%>
<!DOCTYPE html>
<html>
<head><title>Planning Inspections</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
