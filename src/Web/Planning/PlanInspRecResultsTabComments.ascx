<%@ Control Language="C#" Inherits="Welririx.UI.Web.Controls.UserControl" %>
<%-- Record-result tab "Comments": the inspection's comments. --%>
<wx:HTMLComments ID="hcInspComments" runat="server" Caption="Comments" Bind="Inspection.Comments" />
