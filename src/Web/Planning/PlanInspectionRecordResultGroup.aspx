<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanInspectionRecordResultGroup" %>
<%-- Record one result for several inspections (PlanInspectionRecordResultGroupApplet): the common result, the inspections, their code violations. --%>
<!DOCTYPE html>
<html>
<head><title>Record Inspection Results</title></head>
<body>
<form id="form1" runat="server">
	<wx:NavigationBar ID="nbInspectionResults" runat="server">
		<wx:Button ID="nbSave" runat="server" Text="Save" Method="OnInspectionSave" />
		<wx:Button ID="nbNewViolations" runat="server" Text="New code violations" Method="Rule_swpCodeViolationsGrid" />
		<wx:Button ID="nbClose" runat="server" Text="Close" Method="OnCloseInspections" />
	</wx:NavigationBar>
	<wx:GroupBox ID="gbMain" runat="server" Caption="Result for every inspection">
		<wx:EditBox ID="ebInspResult" runat="server" Caption="Result" Bind="Inspection.InspectionResult" Method="OnResultCodePopup" />
		<wx:EditBox ID="ebInspBy" runat="server" Caption="Inspected by" Bind="Inspection.InspectedBy" /><br />
		<wx:EditBox ID="ebInspStartedDate" runat="server" Caption="Started" Bind="Inspection.StartDateTime" />
		<wx:EditBox ID="ebInspComplDate" runat="server" Caption="Completed" Bind="Inspection.CompletedDateTime" />
		<wx:EditBox ID="ebInspResultDate" runat="server" Caption="Result date" Bind="Inspection.ResultDateTime" /><br />
		<wx:EditBox ID="ebInspHrs" runat="server" Caption="Hours" Bind="Inspection.InspectionHours" />
		<wx:EditBox ID="ebInspOdometerStart" runat="server" Caption="Odometer start" Bind="Inspection.OdometerStart" />
		<wx:EditBox ID="ebInspOdometerStop" runat="server" Caption="Odometer stop" Bind="Inspection.OdometerStop" /><br />
		<wx:EditBox ID="ebSameTripInspNo" runat="server" Caption="Same trip inspection #" Bind="Inspection.SameTripInspection" Method="OnPlanInspectionPopup" />
	</wx:GroupBox>
	<wx:Grid ID="gInspections" runat="server" Bind="Inspections">
		<wx:GridColumn ID="gcInspectionKey" runat="server" HeaderText="Inspection #" Bind="InspectionKey" />
		<wx:GridColumn ID="gcInspectionType" runat="server" HeaderText="Inspection type" Bind="InspectionType.Code" />
		<wx:GridColumn ID="gcApplicationNumber" runat="server" HeaderText="A/P #" Bind="PlanningApplication.ApplicationNumber" />
		<wx:GridColumn ID="gcScheduled" runat="server" HeaderText="Scheduled on" Bind="ScheduledDateTime" />
	</wx:Grid>
	<wx:UserControlContainer ID="uccSwap" runat="server" />
</form>
</body>
</html>
