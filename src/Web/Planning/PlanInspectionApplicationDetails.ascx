<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.PlanInspApplicationDetails" %>
<%-- Tab "Application Details" of the viewer and the record-result page: the application's details. --%>
<wx:Grid ID="gridApplicationDetails" runat="server" Bind="Inspection.PlanningApplication.ApplicationDetails" CanAdd="true" CanEdit="true" CanDelete="true" AddMethod="OnAddApplicationDetail" EditMethod="OnEditApplicationDetail">
	<wx:GridColumn ID="gcKey" runat="server" HeaderText="Detail #" Bind="ApplicationDetailKey" />
	<wx:GridColumn ID="gridColumn1" runat="server" HeaderText="Detail type" Bind="ApplicationDetailType.Description" />
</wx:Grid>
