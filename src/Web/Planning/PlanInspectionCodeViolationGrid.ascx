<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.PlanInspectionCodeViolationGrid" %>
<%-- The group's inspections' code violations without a status (swapped into the group record-result page): Update Status of the ticked ones. --%>
<wx:Grid ID="gInspCodeViols" runat="server" Bind="InspectionCodeViolationCollection" MultiSelect="true">
	<wx:GridColumn ID="InspectionCodeViolationKey" runat="server" HeaderText="Key" Bind="InspectionCodeViolationKey" HideAlways="true" />
	<wx:GridColumn ID="gcInspection" runat="server" HeaderText="Inspection #" Bind="Inspection.InspectionKey" />
	<wx:GridColumn ID="gcCodeViolCode" runat="server" HeaderText="Code" Bind="CodeViolation.Code" />
	<wx:GridColumn ID="gcCodeViolDescription" runat="server" HeaderText="Description" Bind="CodeViolation.Description" />
	<wx:GridColumn ID="gcCodeViolLocation" runat="server" HeaderText="Location" Bind="Location" />
	<wx:GridColumn ID="gcCodeViolStatus" runat="server" HeaderText="Status" Bind="ViolationStatus.Code" />
	<wx:GridColumn ID="gcCodeViolDateTime" runat="server" HeaderText="Date" Bind="ViolationDateTime" />
	<wx:GridColumn ID="gcCodeViolStatusDateTime" runat="server" HeaderText="Status date" Bind="StatusDateTime" />
	<wx:GridColumn ID="gcCodeViolComments" runat="server" HeaderText="Comments" Bind="Comments" />
</wx:Grid>
<wx:Label ID="lblUpdateStatus" runat="server" Text="Update Status" Method="OnClickUpdateStatus" />
