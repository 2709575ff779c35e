<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.PlanInspectionScheduleSearch" %>
<%-- Search inspections to schedule (PlanInspectionScheduleSearchApplet, address setup): criteria, result grid, Schedule. --%>
<h2>Schedule Planning Inspections</h2>
<wx:SearchGridLayout ID="RG" runat="server">
	<wx:GroupBox ID="gbAPSearchCriteria" runat="server" Caption="Application">
		<wx:EditBox ID="ebApNumber" runat="server" Caption="Application #" Bind="Inspection.PlanningApplication.ApplicationNumber" Method="PlanApplicationsPopup" /><br />
		<wx:EditBox ID="ebApplType" runat="server" Caption="Application type" Bind="Inspection.PlanningApplication.ApplicationType.ApplicationType" /><br />
		<wx:EditBox ID="ebAddress" runat="server" Caption="Address" Bind="Inspection.PlanningApplication.Address.FullAddress" />
	</wx:GroupBox>
	<wx:GroupBox ID="gbInspSearchCriteria" runat="server" Caption="Inspection">
		<wx:EditBox ID="ebInspType" runat="server" Caption="Inspection type" Bind="Inspection.InspectionType.Code" Method="ShowInspectionAppTypePopup" /><br />
		<wx:EditBox ID="ebAssignedTo" runat="server" Caption="Assigned to" Bind="Inspection.AssignedTo.EmployeeID" /><br />
		<wx:SearchRange ID="srScheduleDate" runat="server" Caption="Scheduled date" Bind="Inspection.ScheduledDateTime" /><br />
		<wx:CheckBox ID="cbUnscheduledOnly" runat="server" Text="Unscheduled only" /><br />
		<wx:CheckBox ID="cbUnassignedOnly" runat="server" Text="Unassigned only" />
	</wx:GroupBox>
	<wx:NavigationBar ID="nbSearchPlanAppl" runat="server">
		<wx:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
		<wx:Button ID="button1" runat="server" Text="Schedule" Method="OnScheduleInspection" />
	</wx:NavigationBar>
	<wx:Grid ID="gPlanInspections" runat="server" Moniker="Welririx.CDR.Planning.InspectionCollection" MultiSelect="true">
		<wx:GridColumn ID="APPROJINSPKEY" runat="server" HeaderText="Inspection #" Bind="Inspection.InspectionKey" />
		<wx:GridColumn ID="INSPTYPE" runat="server" HeaderText="Inspection Type" Bind="Inspection.InspectionType.Code" />
		<wx:GridColumn ID="APNO" runat="server" HeaderText="A/P #" Bind="Inspection.PlanningApplication.ApplicationNumber" />
		<wx:GridColumn ID="APTYPE" runat="server" HeaderText="Application Type" Bind="Inspection.PlanningApplication.ApplicationType.ApplicationType" />
		<wx:GridColumn ID="PLANAPPLSTATUS" runat="server" HeaderText="Status" Bind="Inspection.PlanningApplication.PlanApplicationStatus.Code" />
		<wx:GridColumn ID="SCHEDDTTM" runat="server" HeaderText="Scheduled On" Bind="Inspection.ScheduledDateTime" />
		<wx:GridColumn ID="ASSIGNEDTO" runat="server" HeaderText="Assigned To" Bind="Inspection.AssignedTo.EmployeeID" />
	</wx:Grid>
</wx:SearchGridLayout>
