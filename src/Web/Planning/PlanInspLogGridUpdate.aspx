<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanInspLogGridUpdate" %>
<%-- One line of the inspection's event log (PlanInspLogGridApplet's modal page): Save adds or updates it. --%>
<!DOCTYPE html>
<html>
<head><title>Log</title></head>
<body>
<form id="Form1" runat="server">
	<wx:GroupBox ID="GroupBox1" runat="server" Caption="Log">
		<wx:EditBox ID="ebLogType" runat="server" Caption="Type" Bind="Log.LogType" /><br />
		<wx:EditBox ID="ebLogFromDate" runat="server" Caption="From" Bind="Log.LogFromDate" />
		<wx:EditBox ID="ebLogToDate" runat="server" Caption="To" Bind="Log.LogToDate" />
		<wx:EditBox ID="ebTotalTime" runat="server" Caption="Total time" Bind="Log.TotalTime" /><br />
		<wx:EditBox ID="ebStartedBy" runat="server" Caption="Started by" Bind="Log.StartedBy" />
		<wx:EditBox ID="ebStoppedBy" runat="server" Caption="Stopped by" Bind="Log.StoppedBy" /><br />
		<wx:HTMLComments ID="HTMLComments1" runat="server" Caption="Comments" Bind="Log.Comments" />
	</wx:GroupBox>
	<wx:NavigationBar ID="NavigationBar1" runat="server">
		<wx:Button ID="btnSave" runat="server" Text="Save" Method="OnClickSaveEventLog" />
		<wx:Button ID="btnClose" runat="server" Text="Close" Method="OnCloseLogGrid" />
	</wx:NavigationBar>
</form>
</body>
</html>
