<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanComplianceInfoReInspection" %>
<%-- Compliance information and the re-inspection (record-result applets): the open violations' status and the re-inspection. --%>
<!DOCTYPE html>
<html>
<head><title>Schedule Re-Inspection</title></head>
<body>
<form id="form1" runat="server">
	<wx:GroupBox ID="gbCompliance" runat="server" Caption="Compliance information">
		<wx:EditBox ID="EBViolationStatus" runat="server" Caption="Violation status" Bind="InspectionCodeViolation.ViolationStatus" />
		<wx:EditBox ID="EBStatusDateTime" runat="server" Caption="Status date" Bind="InspectionCodeViolation.StatusDateTime" />
	</wx:GroupBox>
	<wx:GroupBox ID="gbReInspection" runat="server" Caption="Re-inspection">
		<wx:EditBox ID="EBScheduledDateTime" runat="server" Caption="Scheduled on" Bind="ReInspection.ScheduledDateTime" /><br />
		<wx:EditBox ID="EBTimePreference" runat="server" Caption="Time preference" Bind="ReInspection.TimePreference" /><br />
		<wx:EditBox ID="EBAssignedTo" runat="server" Caption="Assigned to" Bind="ReInspection.AssignedTo.EmployeeID" /><br />
		<wx:HTMLComments ID="hcComments" runat="server" Caption="Comments" Bind="ReInspection.Comments" />
	</wx:GroupBox>
	<wx:NavigationBar ID="NBComplianceReInspection" runat="server">
		<wx:Button ID="btnOK" runat="server" Text="OK" Method="OnReInspectionOkay" />
		<wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancelClick" />
	</wx:NavigationBar>
</form>
</body>
</html>
