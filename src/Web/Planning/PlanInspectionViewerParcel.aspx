<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanInspectionViewerParcel" %>
<%-- Viewer page of a planning inspection for a site given by parcel (a business-object page of the viewer applet), without tabs. --%>
<!DOCTYPE html>
<html>
<head><title>Planning Inspection</title></head>
<body>
<form id="form1" runat="server">
	<wx:NavigationBar ID="nbPlanInspectionViewer" runat="server">
		<wx:Button ID="btEdit" runat="server" Text="Edit" Method="InfoEditButtonClicked" Argument="ivpInspInfo" />
		<wx:Button ID="btUpdate" runat="server" Text="Update" Method="UpdateRule" />
	</wx:NavigationBar>
	<wx:GroupBox ID="ivpInspInfo" runat="server" Caption="Planning Inspection">
		<wx:EditBox ID="ebInspNo" runat="server" Caption="Inspection #" Bind="Inspection.InspectionKey" ReadOnly="true" />
		<wx:EditBox ID="ebInspType" runat="server" Caption="Inspection type" Bind="Inspection.InspectionType.Code" ReadOnly="true" />
		<wx:EditBox ID="ebInspTypeNo" runat="server" Caption="Inspection type #" ReadOnly="true" /><br />
		<wx:EditBox ID="ebInspCallDate" runat="server" Caption="Call date" Bind="Inspection.CallDateTime" Format="Date" />
		<wx:EditBox ID="ebInspCallTime" runat="server" Caption="Call time" Bind="Inspection.CallDateTime" Format="Time" />
		<wx:EditBox ID="ebInspCallBy" runat="server" Caption="Called by" /><br />
		<wx:EditBox ID="ebInspSched" runat="server" Caption="Scheduled on" Bind="Inspection.ScheduledDateTime" Format="Date" />
		<wx:EditBox ID="ebInspSchedTime" runat="server" Caption="Scheduled time" Bind="Inspection.ScheduledDateTime" Format="Time" />
		<wx:EditBox ID="ebInspSchedBy" runat="server" Caption="Scheduled by" Bind="Inspection.ScheduledBy" ReadOnly="true" /><br />
		<wx:EditBox ID="ebInspAssignedTo" runat="server" Caption="Assigned to" Bind="Inspection.AssignedTo" />
		<wx:EditBox ID="ebInspTimePref" runat="server" Caption="Time preference" Bind="Inspection.TimePreference" />
		<wx:EditBox ID="ebInspLocation" runat="server" Caption="Location" Bind="Inspection.Location" />
	</wx:GroupBox>
	<wx:GroupBox ID="ivpApplInfo" runat="server" Caption="Application">
		<wx:EditBox ID="ebAPNo" runat="server" Caption="A/P #" Bind="Inspection.PlanningApplication.ApplicationNumber" ReadOnly="true" />
		<wx:EditBox ID="ebApplicationType" runat="server" Caption="Application type" Bind="Inspection.PlanningApplication.ApplicationType.ApplicationType" ReadOnly="true" /><br />
		<wx:EditBox ID="ebWorkType" runat="server" Caption="Work type" ReadOnly="true" /><wx:EditBox ID="ebOccupancyType" runat="server" Caption="Occupancy type" ReadOnly="true" />
		<wx:EditBox ID="ebPlanningArea" runat="server" Caption="Planning area" ReadOnly="true" /><wx:EditBox ID="ebPriority" runat="server" Caption="Priority" ReadOnly="true" /><br />
		<wx:EditBox ID="ebNoOfPlans" runat="server" Caption="Plan sets" ReadOnly="true" /><wx:EditBox ID="ebNoOfPages" runat="server" Caption="Pages" ReadOnly="true" />
		<wx:EditBox ID="ebDeclaredValuation" runat="server" Caption="Declared valuation" ReadOnly="true" />
		<wx:Grid ID="gApplicants" runat="server" Caption="Applicants">
			<wx:GridColumn ID="gcApplicantCapacity" runat="server" HeaderText="Capacity" /><wx:GridColumn ID="gcApplicantCapacityType" runat="server" HeaderText="Capacity type" />
			<wx:GridColumn ID="gcApplicantCoName" runat="server" HeaderText="Company" /><wx:GridColumn ID="gcPrimaryApplicant" runat="server" HeaderText="Primary" />
			<wx:GridColumn ID="gcApplicantEffective" runat="server" HeaderText="Effective" /><wx:GridColumn ID="gcApplicantExpire" runat="server" HeaderText="Expires" />
			<wx:GridColumn ID="gcApplicantComments" runat="server" HeaderText="Comments" />
		</wx:Grid>
	</wx:GroupBox>
	<wx:GroupBox ID="ivpProperty" runat="server" Caption="Site">
		<wx:EditBox ID="ebApplParcel" runat="server" Caption="Parcel" Bind="Inspection.PlanningApplication.Parcel" ReadOnly="true" />
		<wx:EditBox ID="ebApplLocation" runat="server" Caption="Location" ReadOnly="true" />
	</wx:GroupBox>
	<wx:GroupBox ID="ivpResults" runat="server" Caption="Results">
		<wx:EditBox ID="ebInspResult" runat="server" Caption="Result" Bind="Inspection.InspectionResult" ReadOnly="true" />
		<wx:EditBox ID="ebInspBy" runat="server" Caption="Inspected by" Bind="Inspection.InspectedBy" ReadOnly="true" /><br />
		<wx:EditBox ID="ebInspStartedDate" runat="server" Caption="Started" Bind="Inspection.StartDateTime" Format="Date" ReadOnly="true" />
		<wx:EditBox ID="ebInspStartedTime" runat="server" Bind="Inspection.StartDateTime" Format="Time" ReadOnly="true" />
		<wx:EditBox ID="ebInspComplDate" runat="server" Caption="Completed" Bind="Inspection.CompletedDateTime" Format="Date" ReadOnly="true" />
		<wx:EditBox ID="ebInspComplTime" runat="server" Bind="Inspection.CompletedDateTime" Format="Time" ReadOnly="true" /><br />
		<wx:EditBox ID="ebInspResultDate" runat="server" Caption="Result date" Bind="Inspection.ResultDateTime" Format="Date" ReadOnly="true" />
		<wx:EditBox ID="ebInspResultTime" runat="server" Bind="Inspection.ResultDateTime" Format="Time" ReadOnly="true" />
		<wx:EditBox ID="ebInspResultBy" runat="server" Caption="Result by" Bind="Inspection.ResultBy" ReadOnly="true" /><br />
		<wx:EditBox ID="ebInspOdometerStart" runat="server" Caption="Odometer start" Bind="Inspection.OdometerStart" ReadOnly="true" />
		<wx:EditBox ID="ebInspOdometerStop" runat="server" Caption="Odometer stop" Bind="Inspection.OdometerStop" ReadOnly="true" />
		<wx:EditBox ID="ebInspSameTripInsp" runat="server" Caption="Same trip inspection #" Bind="Inspection.SameTripInspection" ReadOnly="true" />
		<wx:Grid ID="gInspCodeViols" runat="server" Caption="Code violations" Bind="Inspection.InspectionCodeViolations">
			<wx:GridColumn ID="gcCodeViolCode" runat="server" HeaderText="Code" Bind="CodeViolation.Code" />
			<wx:GridColumn ID="gcCodeViolDateTime" runat="server" HeaderText="Date" Bind="ViolationDateTime" />
			<wx:GridColumn ID="gcCodeViolStatus" runat="server" HeaderText="Status" Bind="ViolationStatus.Code" />
			<wx:GridColumn ID="gcCodeViolStatusDateTime" runat="server" HeaderText="Status date" Bind="StatusDateTime" />
			<wx:GridColumn ID="gcCodeViolLocation" runat="server" HeaderText="Location" Bind="Location" />
			<wx:GridColumn ID="gcCodeViolComments" runat="server" HeaderText="Comments" Bind="Comments" />
		</wx:Grid>
	</wx:GroupBox>
	<wx:GroupBox ID="GroupBox1" runat="server" Visible="false">
		<asp:TextBox ID="TextBox1" runat="server" /><asp:Label ID="Label1" runat="server" />
		<wx:NavigationBar ID="NavigationBar1" runat="server" />
	</wx:GroupBox>
</form>
</body>
</html>
