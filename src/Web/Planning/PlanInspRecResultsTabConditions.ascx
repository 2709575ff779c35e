<%@ Control Language="C#" Inherits="Welririx.UI.Web.Controls.UserControl" %>
<%-- Record-result tab "Conditions": the application's conditions (none are kept for planning applications here). --%>
<p>The application has no conditions.</p>
