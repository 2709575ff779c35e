<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.PlanInspectionPopup" %>
<%-- Pick a planning inspection (PlanInspectionPopupApplet, a search popup): by inspection number range; Select returns its key. --%>
<h2>Planning Inspections</h2>
<wx:SearchGridLayout ID="RG" runat="server">
	<wx:GroupBox ID="gbSearchCriteria" runat="server" Caption="Search criteria">
		<wx:SearchRange ID="srInspNo" runat="server" Caption="Inspection #" Bind="Inspection.InspectionKey" />
		<wx:UserControlContainer ID="uccAddress" runat="server" />
	</wx:GroupBox>
	<wx:NavigationBar ID="nbInspections" runat="server">
		<wx:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
		<wx:Button ID="btnSelect" runat="server" Text="Select" Method="Select" />
		<wx:Button ID="btnClose" runat="server" Text="Close" Method="Cancel" />
	</wx:NavigationBar>
	<wx:Grid ID="gdSearch" runat="server" Moniker="Welririx.CDR.Planning.InspectionCollection">
		<wx:GridColumn ID="gridColumn1" runat="server" HeaderText="Inspection #" Bind="Inspection.InspectionKey" />
		<wx:GridColumn ID="gridColumn2" runat="server" HeaderText="Inspection type" Bind="Inspection.InspectionType.Code" />
		<wx:GridColumn ID="gridColumn3" runat="server" HeaderText="A/P #" Bind="Inspection.PlanningApplication.ApplicationNumber" />
		<wx:GridColumn ID="gridColumn4" runat="server" HeaderText="Address" Bind="Inspection.PlanningApplication.Address.FullAddress" />
		<wx:GridColumn ID="gridColumn5" runat="server" HeaderText="Scheduled on" Bind="Inspection.ScheduledDateTime" />
		<wx:GridColumn ID="gridColumn6" runat="server" HeaderText="Assigned to" Bind="Inspection.AssignedTo.EmployeeID" />
		<wx:GridColumn ID="gridColumn10" runat="server" HeaderText="Result" Bind="Inspection.InspectionResult.Code" />
		<wx:GridColumn ID="gcApplKey" runat="server" HeaderText="Application key" Bind="Inspection.PlanningApplication.PlanningApplicationKey" HideAlways="true" />
	</wx:Grid>
</wx:SearchGridLayout>
