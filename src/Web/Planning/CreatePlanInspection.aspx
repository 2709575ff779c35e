<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.CreatePlanInspection" %>
<%-- Create a planning inspection (CreatePlanInspectionApplet): application, type, schedule, assignee, result. --%>
<!DOCTYPE html>
<html>
<head><title>Create Planning Inspection</title></head>
<body>
<form id="form1" runat="server">
	<wx:GroupBox ID="GroupBox1" runat="server" Caption="Inspection">
		<wx:EditBox ID="ebApplicationNumber" runat="server" Caption="Application #" Bind="Inspection.PlanningApplication.ApplicationNumber" Required="true" Method="PlanApplicationsPopup" /><br />
		<wx:EditBox ID="ebInspectionType" runat="server" Caption="Inspection type" Bind="Inspection.InspectionType.Code" Required="true" Method="PlanInspectionTypePopup" /><br />
		<wx:EditBox ID="ebInspectionDescription" runat="server" Caption="Description" Bind="Inspection.InspectionType.Description" /><br />
		<wx:EditBox ID="ebLocation" runat="server" Caption="Location" Bind="Inspection.Location" /><br />
		<wx:HTMLComments ID="hcComments" runat="server" Caption="Comments" Bind="Inspection.Comments" />
	</wx:GroupBox>
	<wx:GroupBox ID="Groupbox2" runat="server" Caption="Schedule and result">
		<wx:EditBox ID="ebCallDateTime" runat="server" Caption="Called on" Bind="Inspection.CallDateTime" /><br />
		<wx:EditBox ID="ebScheduledDateTime" runat="server" Caption="Scheduled on" Bind="Inspection.ScheduledDateTime" /><br />
		<wx:EditBox ID="ebTimePreference" runat="server" Caption="Time preference" Bind="Inspection.TimePreference" /><br />
		<wx:EditBox ID="ebAssignedTo" runat="server" Caption="Assigned to" Bind="Inspection.AssignedTo.EmployeeID" /><br />
		<wx:EditBox ID="ebInspectionResult" runat="server" Caption="Result" Bind="Inspection.InspectionResult.Code" Method="OnResultCodePopup" /><br />
		<wx:EditBox ID="ebInspHrs" runat="server" Caption="Hours" Bind="Inspection.InspectionHours" /><br />
		<wx:EditBox ID="ebSameTripInspNo" runat="server" Caption="Same trip inspection #" Bind="Inspection.SameTripInspection" Method="OnPlanInspectionPopup" />
	</wx:GroupBox>
	<wx:AttachmentsCtl ID="AttachmentsCtl1" runat="server" Caption="Attachments" />
	<wx:NavigationBar ID="nbCreatePlanInspType" runat="server">
		<wx:Button ID="btnSave" runat="server" Text="Save" Method="SavePlanInspection" />
	</wx:NavigationBar>
</form>
</body>
</html>
