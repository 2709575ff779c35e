<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanInspectionRecordResult" %>
<%-- Record one inspection's result (PlanInspectionRecordResultApplet): the inspection, its tabs, Save, Save & Close, Previous/Next. --%>
<!DOCTYPE html>
<html>
<head><title>Record Inspection Result</title></head>
<body>
<form id="form1" runat="server">
	<wx:NavigationBar ID="nbPlanInspectionRecordResult" runat="server">
		<wx:Button ID="btnAssignInspection" runat="server" Text="Save" Method="OnRecordResultSave" />
		<wx:Button ID="btnSaveClose" runat="server" Text="Save &amp; Close" Method="OnClickRecordCodeViolationSaveAndClose" />
		<wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnRecordResultCancel" />
		<wx:Button ID="btnClose" runat="server" Text="Close" Method="OnClose" />
		<wx:Button ID="button1" runat="server" Text="Previous" Method="InfoPrevious" />
		<wx:Button ID="button2" runat="server" Text="Next" Method="InfoNext" />
		<wx:Button ID="btnApplication" runat="server" Text="Application" Method="OnPlanningViewer" />
	</wx:NavigationBar>
	<wx:GroupBox ID="GroupBox1" runat="server" Caption="Inspection">
		<wx:EditBox ID="ebInspectionNo" runat="server" Caption="Inspection #" Bind="Inspection.InspectionKey" ReadOnly="true" />
		<wx:EditBox ID="ebInspectionType" runat="server" Caption="Inspection type" Bind="Inspection.InspectionType.Code" ReadOnly="true" />
		<wx:EditBox ID="ebApplicationNumber" runat="server" Caption="A/P #" Bind="Inspection.PlanningApplication.ApplicationNumber" ReadOnly="true" /><br />
		<wx:EditBox ID="ebLocation" runat="server" Caption="Location" Bind="Inspection.Location" ReadOnly="true" />
		<wx:EditBox ID="ebReviewNo" runat="server" Caption="Scheduled on" Bind="Inspection.ScheduledDateTime" ReadOnly="true" />
	</wx:GroupBox>
	<wx:TabPane ID="tpResultInfo" runat="server">
		<wx:TabPage ID="tpgProblems" runat="server" Caption="Results" Moniker="Welririx.CDR.Planning.PlanInspectionRecordResultApplet" Method="Rule_swpResults" />
		<wx:TabPage ID="tpgComments" runat="server" Caption="Comments" Moniker="Welririx.CDR.Planning.PlanInspectionRecordResultApplet" Method="Rule_swpComments" />
		<wx:TabPage ID="tpgCodeViolations" runat="server" Caption="Code Violations" Moniker="Welririx.CDR.Planning.PlanInspectionRecordResultApplet" Method="Rule_swpCodeViolations" />
		<wx:TabPage ID="tpgConditions" runat="server" Caption="Conditions" Moniker="Welririx.CDR.Planning.PlanInspectionRecordResultApplet" Method="Rule_swpConditions" />
		<wx:TabPage ID="tpgLog" runat="server" Caption="Log" Moniker="Welririx.CDR.Planning.PlanInspectionRecordResultApplet" Method="Rule_swpLog" />
		<wx:TabPage ID="tpgInspectionDetailsPage" runat="server" Caption="Inspection Details" Moniker="Welririx.CDR.Planning.PlanInspectionRecordResultApplet" Method="Rule_swpInspectionDetails" />
		<wx:TabPage ID="tpgApplDetailsPage" runat="server" Caption="Application Details" Moniker="Welririx.CDR.Planning.PlanInspectionRecordResultApplet" Method="Rule_swpApplicationDetails" />
		<wx:TabPage ID="tpgAttachments" runat="server" Caption="Attachments" Moniker="Welririx.CDR.Planning.PlanInspectionRecordResultApplet" Method="Rule_swpAttachments" />
	</wx:TabPane>
</form>
</body>
</html>
