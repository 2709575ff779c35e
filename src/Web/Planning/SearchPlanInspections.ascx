<%@ Control Language="C#" Inherits="Welririx.UI.Web.Controls.UserControl" %>
<%-- Search planning inspections (SearchPlanInspectionsApplet): criteria, result grid, delete. --%>
<h2>Search Planning Inspections</h2>
<wx:SearchGridLayout ID="RG" runat="server">
	<wx:GroupBox ID="gbSearchCriteria" runat="server" Caption="Search criteria">
		<wx:EditBox ID="ebInspType" runat="server" Caption="Inspection type" Bind="Inspection.InspectionType.Code" Method="ShowInspectionAppTypePopup" /><br />
		<wx:EditBox ID="ebApNumber" runat="server" Caption="Application #" Bind="Inspection.PlanningApplication.ApplicationNumber" Method="PlanApplicationsPopup" /><br />
		<wx:EditBox ID="ebGroupName" runat="server" Caption="Application group" Method="OnGroupNamePopup" /><br />
		<wx:CheckBox ID="cbNoResultRecorded" runat="server" Text="No result recorded" /><br />
		<wx:AssetControl ID="assetControl" runat="server" />
	</wx:GroupBox>
	<wx:NavigationBar ID="nbSearchPlanInspections" runat="server">
		<wx:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
		<wx:Button ID="btnDelete" runat="server" Text="Delete" Method="OnDeleteInspection" />
	</wx:NavigationBar>
	<wx:Grid ID="gPlanInspections" runat="server" Moniker="Welririx.CDR.Planning.InspectionCollection">
		<wx:GridColumn ID="APPROJINSPKEY" runat="server" HeaderText="Inspection #" Bind="Inspection.InspectionKey" Zoom="Welririx.CDR.Planning.PlanInspectionViewerApplet" />
		<wx:GridColumn ID="INSPTYPE" runat="server" HeaderText="Inspection Type" Bind="Inspection.InspectionType.Code" />
		<wx:GridColumn ID="INSPDESC" runat="server" HeaderText="Description" Bind="Inspection.InspectionType.Description" />
		<wx:GridColumn ID="APNO" runat="server" HeaderText="A/P #" Bind="Inspection.PlanningApplication.ApplicationNumber" />
		<wx:GridColumn ID="SCHEDDTTM" runat="server" HeaderText="Scheduled On" Bind="Inspection.ScheduledDateTime" />
		<wx:GridColumn ID="ASSIGNEDTO" runat="server" HeaderText="Assigned To" Bind="Inspection.AssignedTo.EmployeeID" />
		<wx:GridColumn ID="INSPRESULT" runat="server" HeaderText="Result" Bind="Inspection.InspectionResult.Code" />
	</wx:Grid>
</wx:SearchGridLayout>
