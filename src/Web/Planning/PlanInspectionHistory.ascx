<%@ Control Language="C#" Inherits="PlanningApplicationInspectionApplet.PlanInspectionHistory" %>
<%-- Viewer tab "History": the application's inspections; Record Results for the ticked ones. --%>
<wx:Label ID="recordResultsLink" runat="server" Text="Record Results" Method="OnRecordResult" />
<wx:Grid ID="historyGrid" runat="server" Bind="Inspection.PlanningApplication.Inspections" MultiSelect="true">
	<wx:GridColumn ID="gcKey" runat="server" HeaderText="Inspection #" Bind="InspectionKey" />
	<wx:GridColumn ID="gcType" runat="server" HeaderText="Type" Bind="InspectionType.Code" />
	<wx:GridColumn ID="gcTypeNo" runat="server" HeaderText="Type #" />
	<wx:GridColumn ID="gcPartial" runat="server" HeaderText="Partial" Bind="IsPartial" />
	<wx:GridColumn ID="gcResult" runat="server" HeaderText="Result" Bind="InspectionResult.Code" />
	<wx:GridColumn ID="gcResultDate" runat="server" HeaderText="Result date" Bind="ResultDateTime" />
	<wx:GridColumn ID="gcResultBy" runat="server" HeaderText="Result by" Bind="ResultBy" />
	<wx:GridColumn ID="gdAssignedTo" runat="server" HeaderText="Assigned to" Bind="AssignedTo" />
	<wx:GridColumn ID="gcCallDateTime" runat="server" HeaderText="Called on" Bind="CallDateTime" />
	<wx:GridColumn ID="gcCallBy" runat="server" HeaderText="Called by" />
	<wx:GridColumn ID="gcScheduleDate" runat="server" HeaderText="Scheduled on" Bind="ScheduledDateTime" />
	<wx:GridColumn ID="gcScheduledBy" runat="server" HeaderText="Scheduled by" Bind="ScheduledBy" />
	<wx:GridColumn ID="gcTimePreference" runat="server" HeaderText="Time preference" Bind="TimePreference" />
	<wx:GridColumn ID="gcInspectedBy" runat="server" HeaderText="Inspected by" Bind="InspectedBy" />
	<wx:GridColumn ID="gcStartDateTime" runat="server" HeaderText="Started" Bind="StartDateTime" />
	<wx:GridColumn ID="gcCompletedDateTime" runat="server" HeaderText="Completed" Bind="CompletedDateTime" />
	<wx:GridColumn ID="gcLocation" runat="server" HeaderText="Location" Bind="Location" />
	<wx:GridColumn ID="gcComments" runat="server" HeaderText="Comments" Bind="Comments" />
</wx:Grid>
