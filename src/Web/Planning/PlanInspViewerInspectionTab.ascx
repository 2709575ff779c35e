<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.PlanInspViewerInspectionTab" %>
<%-- Viewer tab "Planning Inspection": call, schedule, assignee, time preference, location, comments. --%>
<wx:EditBox ID="ebInspCallDate" runat="server" Caption="Call date" Bind="Inspection.CallDateTime" Format="Date" />
<wx:EditBox ID="ebInspCallTime" runat="server" Caption="Call time" Bind="Inspection.CallDateTime" Format="Time" />
<wx:EditBox ID="ebInspCallBy" runat="server" Caption="Called by" /><br />
<wx:EditBox ID="ebInspSched" runat="server" Caption="Scheduled on" Bind="Inspection.ScheduledDateTime" Format="Date" />
<wx:EditBox ID="ebInspSchedTime" runat="server" Caption="Scheduled time" Bind="Inspection.ScheduledDateTime" Format="Time" />
<wx:EditBox ID="ebInspSchedBy" runat="server" Caption="Scheduled by" Bind="Inspection.ScheduledBy" ReadOnly="true" /><br />
<wx:EditBox ID="ebInspAssignedTo" runat="server" Caption="Assigned to" Bind="Inspection.AssignedTo" />
<wx:EditBox ID="ebInspTimePref" runat="server" Caption="Time preference" Bind="Inspection.TimePreference" />
<wx:EditBox ID="ebInspLocation" runat="server" Caption="Location" Bind="Inspection.Location" />
<wx:GroupBox ID="gbComments" runat="server" Caption="Comments">
	<wx:HTMLComments ID="htmlcComments" runat="server" Bind="Inspection.Comments" />
</wx:GroupBox>
