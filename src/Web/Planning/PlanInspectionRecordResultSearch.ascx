<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.PlanInspectionRecordResultSearch" %>
<%-- Inspections to record results for (PlanInspectionRecordResultSearchApplet): Record Result for the ticked ones. --%>
<h2>Record Inspection Results</h2>
<wx:SearchGridLayout ID="RG" runat="server">
	<wx:GroupBox ID="gbSearchCriteria" runat="server" Caption="Search criteria">
		<wx:EditBox ID="ebInspector" runat="server" Caption="Inspector" Bind="Inspection.AssignedTo.EmployeeID" />
		<wx:EditBox ID="ebInspType" runat="server" Caption="Inspection type" Bind="Inspection.InspectionType.Code" /><br />
		<wx:EditBox ID="ebApNumber" runat="server" Caption="A/P #" Bind="Inspection.PlanningApplication.ApplicationNumber" Method="PlanApplicationsPopup" />
		<wx:EditBox ID="ebGroupName" runat="server" Caption="Application group" Method="OnGroupNamePopup" />
	</wx:GroupBox>
	<wx:NavigationBar ID="NavigationBar1" runat="server">
		<wx:Button ID="button1" runat="server" Text="Search" Method="PerformSearch" />
		<wx:Button ID="button2" runat="server" Text="Record Result" Method="OnRecordResult" />
		<wx:Button ID="button3" runat="server" Visible="false" />
		<wx:Button ID="button4" runat="server" Visible="false" />
		<wx:Button ID="button5" runat="server" Visible="false" />
	</wx:NavigationBar>
	<wx:Grid ID="gPlanInspections" runat="server" Moniker="Welririx.CDR.Planning.InspectionCollection" MultiSelect="true">
		<wx:GridColumn ID="APPROJINSPKEY" runat="server" HeaderText="Inspection #" Bind="Inspection.InspectionKey" Zoom="Welririx.CDR.Planning.PlanInspectionViewerApplet" />
		<wx:GridColumn ID="INSPTYPE" runat="server" HeaderText="Inspection type" Bind="Inspection.InspectionType.Code" />
		<wx:GridColumn ID="gcInspTypeNo" runat="server" HeaderText="Type #" />
		<wx:GridColumn ID="APNO" runat="server" HeaderText="A/P #" Bind="Inspection.PlanningApplication.ApplicationNumber" />
		<wx:GridColumn ID="gcReviewDueDate" runat="server" HeaderText="Scheduled on" Bind="Inspection.ScheduledDateTime" />
		<wx:GridColumn ID="ASSIGNEDTO" runat="server" HeaderText="Assigned to" Bind="Inspection.AssignedTo.EmployeeID" />
	</wx:Grid>
</wx:SearchGridLayout>
