<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanInspRecordCodeViolations" %>
<%-- Record code violations (PlanInspCodeViolationApplet, Add): search the codes of the inspection type's groups, save the ticked ones. --%>
<!DOCTYPE html>
<html>
<head><title>Record Code Violations</title></head>
<body>
<form id="Form1" runat="server">
	<wx:GroupArea ID="gbCodeViolationSearch" runat="server" Caption="Search code violations">
		<wx:EditBox ID="ebCodeViol" runat="server" Caption="Code" />
		<wx:EditBox ID="ebDescription" runat="server" Caption="Description" />
		<wx:EditBox ID="ebCVGroup" runat="server" Caption="Group" />
		<wx:CheckBox ID="ckEffectiveOnly" runat="server" Text="Effective only" />
	</wx:GroupArea>
	<wx:GroupArea ID="gbCodeViolationSearchGrid" runat="server" Caption="Code violations">
		<wx:Grid ID="gdSearch" runat="server" Bind="CodeViolations" KeyColumn="gcCodeViol" MultiSelect="true">
			<wx:GridColumn ID="gcCodeViol" runat="server" HeaderText="Code" Bind="Code" />
			<wx:GridColumn ID="gcCVGrp" runat="server" HeaderText="Group" Bind="CodeViolationGroup.Code" />
			<wx:GridColumn ID="gcDescription" runat="server" HeaderText="Description" Bind="Description" />
			<wx:GridColumn ID="gcCodeViolText" runat="server" HeaderText="Text" Bind="CodeText" />
			<wx:GridColumn ID="gcEffDate" runat="server" HeaderText="Effective" Bind="EffectiveDate" />
			<wx:GridColumn ID="gcExpDate" runat="server" HeaderText="Expires" Bind="ExpireDate" />
		</wx:Grid>
	</wx:GroupArea>
	<wx:GroupArea ID="gbViolatedCode" runat="server" Caption="Violation">
		<wx:EditBox ID="ebViolatedDateTime" runat="server" Caption="Date" Bind="InspectionCodeViolation.ViolationDateTime" />
		<wx:EditBox ID="ebViolatedStatus" runat="server" Caption="Status" Bind="InspectionCodeViolation.ViolationStatus" />
		<wx:EditBox ID="ebViolatedStatusDateTime" runat="server" Caption="Status date" Bind="InspectionCodeViolation.StatusDateTime" />
		<wx:EditBox ID="ebViolatedLocation" runat="server" Caption="Location" Bind="InspectionCodeViolation.Location" />
		<wx:GroupBox ID="gbHtmlComments" runat="server" Caption="Comments">
			<wx:HTMLComments ID="htmlCodeViolationComments" runat="server" Bind="InspectionCodeViolation.Comments" />
		</wx:GroupBox>
	</wx:GroupArea>
	<wx:NavigationBar ID="NavigationBar1" runat="server">
		<wx:Button ID="btnSearch" runat="server" Text="Search" Method="OnClickSearch" />
		<wx:Button ID="btnSave" runat="server" Text="Save" Method="OnCodeSave" />
		<wx:Button ID="btnSaveClose" runat="server" Text="Save &amp; Close" Method="OnClickRecordCodeViolationSaveAndClose" />
		<wx:Button ID="btnClose" runat="server" Text="Close" Method="OnCloseCondition" />
	</wx:NavigationBar>
	<wx:Grid ID="gdCodeViolation" runat="server" Caption="Saved" KeyColumn="gcSavedRecordCounter">
		<wx:GridColumn ID="gcSavedCodeViol" runat="server" HeaderText="Code" />
		<wx:GridColumn ID="gcSavedCVGrp" runat="server" HeaderText="Group" />
		<wx:GridColumn ID="gcSavedDescription" runat="server" HeaderText="Description" />
		<wx:GridColumn ID="gcSavedCodeViolText" runat="server" HeaderText="Text" />
		<wx:GridColumn ID="gcSavedLocation" runat="server" HeaderText="Location" />
		<wx:GridColumn ID="gcSavedEffDate" runat="server" HeaderText="Effective" />
		<wx:GridColumn ID="gcSavedExpDate" runat="server" HeaderText="Expires" />
		<wx:GridColumn ID="gcSavedRecordCounter" runat="server" HeaderText="#" HideAlways="true" />
	</wx:Grid>
</form>
</body>
</html>
