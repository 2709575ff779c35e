<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanReInspection" %>
<%-- Schedule the re-inspection (CompList "ReInspection" of the create, record-result and group record-result applets). --%>
<!DOCTYPE html>
<html>
<head><title>Schedule Re-Inspection</title></head>
<body>
<form id="form1" runat="server">
	<wx:GroupBox ID="Groupbox5" runat="server" Caption="Re-inspection">
		<wx:TextTemplate ID="ttNextSchedInfo" runat="server" />
		<wx:EditBox ID="EBScheduledDateTime" runat="server" Caption="Scheduled on" Bind="ReInspection.ScheduledDateTime" /><br />
		<wx:EditBox ID="EBTimePreference" runat="server" Caption="Time preference" Bind="ReInspection.TimePreference" /><br />
		<wx:EditBox ID="EBAssignedTo" runat="server" Caption="Assigned to" Bind="ReInspection.AssignedTo.EmployeeID" /><br />
		<wx:HTMLComments ID="hcComments" runat="server" Caption="Comments" Bind="ReInspection.Comments" />
	</wx:GroupBox>
	<wx:NavigationBar ID="NBBldgReInspection" runat="server">
		<wx:Button ID="btnOK" runat="server" Text="OK" Method="OnReInspectionOkay" />
		<wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancelClick" />
	</wx:NavigationBar>
</form>
</body>
</html>
