<%@ Control Language="C#" Inherits="Welririx.UI.Web.Controls.UserControl" %>
<%-- Tab "Log" of the viewer and the record-result page: holds the inspection's event log grid (PlanInspLogGridApplet). --%>
<wx:UserControlContainer ID="uccLog" runat="server" AppletMoniker="Welririx.CDR.Planning.PlanInspLogGridApplet" />
