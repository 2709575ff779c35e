<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.NoPlanInspCodeViolationGrid" %>
<%-- Swapped into the group record-result page when its inspections have no code violation without a status. --%>
<wx:Label ID="Label1" runat="server" Text="The inspections have no code violations without a status." />
