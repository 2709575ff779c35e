<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.PlanInspCodeViolationGrid" %>
<%-- The inspection's code violations (PlanInspCodeViolationGridApplet, contained in a tab): add, edit, delete, Update Status. --%>
<wx:Grid ID="gInspCodeViols" runat="server" Bind="Inspection.InspectionCodeViolations" MultiSelect="true" CanAdd="true" CanEdit="true" CanDelete="true" AddMethod="OnCodeViolationAdd" EditMethod="OnCodeViolationChange" DeleteMethod="OnCodeViolationDelete">
	<wx:GridColumn ID="InspectionCodeViolationKey" runat="server" HeaderText="Key" Bind="InspectionCodeViolationKey" HideAlways="true" />
	<wx:GridColumn ID="gcCodeViolCode" runat="server" HeaderText="Code" Bind="CodeViolation.Code" />
	<wx:GridColumn ID="gcCodeViolDescription" runat="server" HeaderText="Description" Bind="CodeViolation.Description" />
	<wx:GridColumn ID="gcCodeViolLocation" runat="server" HeaderText="Location" Bind="Location" />
	<wx:GridColumn ID="gcCodeViolStatus" runat="server" HeaderText="Status" Bind="ViolationStatus.Code" />
	<wx:GridColumn ID="gcCodeViolDateTime" runat="server" HeaderText="Date" Bind="ViolationDateTime" />
	<wx:GridColumn ID="gcCodeViolStatusDateTime" runat="server" HeaderText="Status date" Bind="StatusDateTime" />
	<wx:GridColumn ID="gcCodeViolComments" runat="server" HeaderText="Comments" Bind="Comments" />
</wx:Grid>
<wx:Label ID="lblUpdateStatus" runat="server" Text="Update Status" Method="OnClickUpdateStatus" />
