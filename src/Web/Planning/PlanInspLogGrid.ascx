<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.PlanInspLogGrid" %>
<%-- The inspection's event log (PlanInspLogGridApplet, contained in a tab): add, change, delete lines. --%>
<wx:Grid ID="gEventLog" runat="server" Bind="Inspection.Log" CanAdd="true" CanEdit="true" CanDelete="true" AddMethod="OnLogAdd" EditMethod="OnLogChange" DeleteMethod="OnLogDelete">
	<wx:GridColumn ID="gdLogType" runat="server" HeaderText="Type" Bind="LogType" />
	<wx:GridColumn ID="gdLogFromDate" runat="server" HeaderText="From" Bind="LogFromDate" />
	<wx:GridColumn ID="gdLogToDate" runat="server" HeaderText="To" Bind="LogToDate" />
	<wx:GridColumn ID="gdTotalTime" runat="server" HeaderText="Total time" Bind="TotalTime" />
	<wx:GridColumn ID="gdStartedBy" runat="server" HeaderText="Started by" Bind="StartedBy" />
	<wx:GridColumn ID="gdStoppedBy" runat="server" HeaderText="Stopped by" Bind="StoppedBy" />
	<wx:GridColumn ID="gdComments" runat="server" HeaderText="Comments" Bind="Comments" />
</wx:Grid>
