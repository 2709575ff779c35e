<%@ Control Language="C#" Inherits="Welririx.UI.Web.Controls.UserControl" %>
<%-- Tab "Code Violations" of the viewer and the record-result page: holds the code-violation grid (PlanInspCodeViolationGridApplet). --%>
<wx:UserControlContainer ID="uccCodeViols" runat="server" AppletMoniker="Welririx.CDR.Planning.PlanInspCodeViolationGridApplet" />
