<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanInspectionSchedule" %>
<%-- Schedule several inspections at once (PlanInspectionScheduleApplet): the ticked fields go to every inspection. --%>
<!DOCTYPE html>
<html>
<head><title>Schedule Planning Inspections</title></head>
<body>
<form id="form1" runat="server">
	<wx:GroupBox ID="Groupbox1" runat="server" Caption="Dates">
		<wx:CheckBox ID="cbCallDate" runat="server" Text="Call date" />
		<wx:EditBox ID="ebCallDateTime" runat="server" Caption="Call date" Bind="Inspection.CallDateTime" /><br />
		<wx:CheckBox ID="cbScheduleDate" runat="server" Text="Scheduled date" />
		<wx:EditBox ID="ebScheduledDateTime" runat="server" Caption="Scheduled date" Bind="Inspection.ScheduledDateTime" /><br />
		<wx:CheckBox ID="cbTimePref" runat="server" Text="Time preference" />
		<wx:EditBox ID="ebTimePreference" runat="server" Caption="Time preference" Bind="Inspection.TimePreference" />
	</wx:GroupBox>
	<wx:GroupBox ID="Groupbox2" runat="server" Caption="Inspector">
		<wx:CheckBox ID="cbAssignedTo" runat="server" Text="Assigned to" />
		<wx:EditBox ID="ebAssignedTo" runat="server" Caption="Assigned to" Bind="Inspection.AssignedTo.EmployeeID" />
	</wx:GroupBox>
	<wx:GroupBox ID="Groupbox5" runat="server" Caption="Comments">
		<wx:CheckBox ID="cbComments" runat="server" Text="Comments" />
		<wx:HTMLComments ID="hcComments" runat="server" Caption="Comments" Bind="Inspection.Comments" />
	</wx:GroupBox>
	<wx:NavigationBar ID="nbPlanInspSchedule" runat="server">
		<wx:Button ID="btnOK" runat="server" Text="OK" Method="OnScheduleOK" />
		<wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnScheduleCancel" />
	</wx:NavigationBar>
</form>
</body>
</html>
