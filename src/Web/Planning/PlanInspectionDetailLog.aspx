<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanInspectionDetailLog" %>
<%-- Change log of one inspection detail (PlanInspectionDetailLogApplet): the detail's type and its change lines. --%>
<!DOCTYPE html>
<html>
<head><title>Inspection Detail Log</title></head>
<body>
<form id="form1" runat="server">
	<wx:GroupBox ID="GroupBox1" runat="server" Caption="Inspection detail">
		<wx:EditBox ID="ebDescription" runat="server" Caption="Detail type" Bind="Detail.InspectionDetailType.Description" ReadOnly="true" />
		<wx:Grid ID="gDetailsLog" runat="server" Bind="DetailLog.InspectionDetailLog">
			<wx:GridColumn ID="gridColumn1" runat="server" HeaderText="Date" Bind="ChangedDateTime" />
			<wx:GridColumn ID="gridColumn2" runat="server" HeaderText="Changed by" Bind="ChangedBy" />
			<wx:GridColumn ID="gridColumn3" runat="server" HeaderText="Change" Bind="Description" />
		</wx:Grid>
	</wx:GroupBox>
	<%-- The bar and button the page declares; the applet has no method for them (the window's Close box closes it). --%>
	<wx:NavigationBar ID="nbDetail" runat="server">
		<wx:Button ID="button1" runat="server" Text="Close" Visible="false" />
	</wx:NavigationBar>
</form>
</body>
</html>
