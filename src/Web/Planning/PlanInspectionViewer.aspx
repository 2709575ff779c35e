<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanInspectionViewer" %>
<%-- Viewer of one planning inspection (PlanInspectionViewerApplet): header, tabs, Next/Previous, edit and update, actions. --%>
<!DOCTYPE html>
<html>
<head><title>Planning Inspection</title></head>
<body>
<form id="form1" runat="server">
	<wx:NavigationBar ID="nbPlanInspectionViewer" runat="server">
		<wx:Button ID="btPrevious" runat="server" Text="Previous" Method="InfoPrevious" />
		<wx:Button ID="btNext" runat="server" Text="Next" Method="InfoNext" />
		<wx:Button ID="btEdit" runat="server" Text="Edit" Method="InfoEditButtonClicked" Argument="ivpInspInfo" />
		<wx:Button ID="btUpdate" runat="server" Text="Update" Method="UpdateRule" />
		<wx:Button ID="btCancelEdit" runat="server" Text="Cancel" Method="InfoCancelButtonClicked" />
		<wx:Button ID="btReports" runat="server" Text="Reports" Enabled="false" />
	</wx:NavigationBar>
	<wx:NavigationBar ID="btAction" runat="server">
		<wx:MenuCommand ID="mcInspRecordResults" runat="server" Text="Record Results" Method="OnInspRecordResults" />
	</wx:NavigationBar>
	<wx:GroupBox ID="ivpInspInfo" runat="server" Caption="Planning Inspection">
		<wx:EditBox ID="ebInspNo" runat="server" Caption="Inspection #" Bind="Inspection.InspectionKey" ReadOnly="true" />
		<wx:EditBox ID="ebInspType" runat="server" Caption="Inspection type" Bind="Inspection.InspectionType.Code" ReadOnly="true" />
		<wx:EditBox ID="ebInspTypeNo" runat="server" Caption="Inspection type #" ReadOnly="true" /><br />
		<wx:EditBox ID="ebAPNo" runat="server" Caption="A/P #" Bind="Inspection.PlanningApplication.ApplicationNumber" ReadOnly="true" />
		<wx:EditBox ID="ebApplicationType" runat="server" Caption="Application type" Bind="Inspection.PlanningApplication.ApplicationType.ApplicationType" ReadOnly="true" />
		<wx:EditBox ID="ebParentAPNo" runat="server" Caption="Parent A/P #" ReadOnly="true" />
		<wx:TabPane ID="tpApplInfo" runat="server">
			<wx:TabPage ID="tabPage1" runat="server" Caption="Planning Inspection" Moniker="Welririx.CDR.Planning.PlanInspectionViewerApplet" Method="Rule_swpInsp" />
			<wx:TabPage ID="tabPage2" runat="server" Caption="Application Information" Moniker="Welririx.CDR.Planning.PlanInspectionViewerApplet" Method="Rule_swpInfo" />
			<wx:TabPage ID="tabPage3" runat="server" Caption="Site Property" Moniker="Welririx.CDR.Planning.PlanInspectionViewerApplet" Method="Rule_swpSite" />
			<wx:TabPage ID="tabPage4" runat="server" Caption="Results" Moniker="Welririx.CDR.Planning.PlanInspectionViewerApplet" Method="Rule_swpResults" />
			<wx:TabPage ID="tabPage5" runat="server" Caption="Code Violations" Moniker="Welririx.CDR.Planning.PlanInspectionViewerApplet" Method="Rule_swpCodeViol" />
			<wx:TabPage ID="tabPage7" runat="server" Caption="Log" Moniker="Welririx.CDR.Planning.PlanInspectionViewerApplet" Method="Rule_swpLog" />
			<wx:TabPage ID="tpgInspectionDetailsPage" runat="server" Caption="Inspection Details" Moniker="Welririx.CDR.Planning.PlanInspectionViewerApplet" Method="Rule_swpInspectionDetails" />
			<wx:TabPage ID="tpgApplicationDetailsPage" runat="server" Caption="Application Details" Moniker="Welririx.CDR.Planning.PlanInspectionViewerApplet" Method="Rule_swpApplicationDetails" />
			<wx:TabPage ID="tabHistory" runat="server" Caption="History" Moniker="Welririx.CDR.Planning.PlanInspectionViewerApplet" Method="Rule_swpHistory" />
			<wx:TabPage ID="tabPage6" runat="server" Caption="Attachments" Moniker="Welririx.CDR.Planning.PlanInspectionViewerApplet" Method="Rule_swpAttachments" />
			<wx:TabPage ID="tabPageHidden" runat="server" Caption="No Access" Moniker="Welririx.CDR.Planning.PlanInspectionViewerApplet" Method="Rule_swpPermission" />
		</wx:TabPane>
	</wx:GroupBox>
	<%-- Fields the page declares that its tabs show (not shown here). --%>
	<wx:GroupBox ID="GroupBox1" runat="server" Visible="false">
		<asp:TextBox ID="TextBox1" runat="server" />
		<asp:Label ID="Label1" runat="server" />
		<wx:NavigationBar ID="NavigationBar1" runat="server" />
		<wx:GroupBox ID="ivpApplInfo" runat="server">
			<wx:EditBox ID="ebWorkType" runat="server" /><wx:EditBox ID="ebOccupancyType" runat="server" /><wx:EditBox ID="ebPlanningArea" runat="server" />
			<wx:EditBox ID="ebPriority" runat="server" /><wx:EditBox ID="ebNoOfPlans" runat="server" /><wx:EditBox ID="ebNoOfPages" runat="server" />
			<wx:EditBox ID="ebDeclaredValuation" runat="server" />
			<wx:Grid ID="gApplicants" runat="server">
				<wx:GridColumn ID="gcApplicantCapacity" runat="server" /><wx:GridColumn ID="gcApplicantCapacityType" runat="server" />
				<wx:GridColumn ID="gcApplicantCoName" runat="server" /><wx:GridColumn ID="gcPrimaryApplicant" runat="server" />
				<wx:GridColumn ID="gcApplicantEffective" runat="server" /><wx:GridColumn ID="gcApplicantExpire" runat="server" />
				<wx:GridColumn ID="gcApplicantComments" runat="server" />
			</wx:Grid>
		</wx:GroupBox>
		<wx:GroupBox ID="ivpProperty" runat="server">
			<wx:EditBox ID="ebApplLocation" runat="server" />
			<wx:UserControlContainer ID="uccAddress" runat="server" />
		</wx:GroupBox>
		<wx:EditBox ID="ebInspCallDate" runat="server" /><wx:EditBox ID="ebInspCallTime" runat="server" /><wx:EditBox ID="ebInspCallBy" runat="server" />
		<wx:EditBox ID="ebInspSchedBy" runat="server" /><wx:EditBox ID="ebInspSchedTime" runat="server" /><wx:EditBox ID="ebInspSched" runat="server" />
		<wx:EditBox ID="ebInspAssignedTo" runat="server" /><wx:EditBox ID="ebInspTimePref" runat="server" /><wx:EditBox ID="ebInspLocation" runat="server" />
		<wx:GroupBox ID="ivpResults" runat="server">
			<wx:EditBox ID="ebInspResult" runat="server" /><wx:EditBox ID="ebInspBy" runat="server" />
			<wx:EditBox ID="ebInspStartedDate" runat="server" /><wx:EditBox ID="ebInspStartedTime" runat="server" />
			<wx:EditBox ID="ebInspComplDate" runat="server" /><wx:EditBox ID="ebInspComplTime" runat="server" />
			<wx:EditBox ID="ebInspResultDate" runat="server" /><wx:EditBox ID="ebInspResultTime" runat="server" /><wx:EditBox ID="ebInspResultBy" runat="server" />
			<wx:EditBox ID="ebInspOdometerStart" runat="server" /><wx:EditBox ID="ebInspOdometerStop" runat="server" /><wx:EditBox ID="ebInspSameTripInsp" runat="server" />
		</wx:GroupBox>
		<wx:Grid ID="gInspCodeViols" runat="server">
			<wx:GridColumn ID="gcCodeViolCode" runat="server" /><wx:GridColumn ID="gcCodeViolDateTime" runat="server" />
			<wx:GridColumn ID="gcCodeViolStatus" runat="server" /><wx:GridColumn ID="gcCodeViolStatusDateTime" runat="server" />
			<wx:GridColumn ID="gcCodeViolLocation" runat="server" /><wx:GridColumn ID="gcCodeViolComments" runat="server" />
		</wx:Grid>
	</wx:GroupBox>
</form>
</body>
</html>
