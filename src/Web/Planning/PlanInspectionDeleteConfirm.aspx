<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanInspectionDeleteConfirm" %>
<%-- Confirmation of an inspection's deletion (SearchPlanInspectionsApplet's modal page). --%>
<!DOCTYPE html>
<html>
<head><title>Inspection Delete Confirm</title></head>
<body>
<form id="form1" runat="server">
	<wx:GroupBox ID="GroupBox1" runat="server">
		<wx:Label ID="lblPlanDeleteConfirm" runat="server" />
	</wx:GroupBox>
	<wx:NavigationBar ID="NavigationBar1" runat="server">
		<wx:TextButton ID="tbPlanDeleteConfirm" runat="server" Text="OK" Method="OnDeleteConfirmOK" />
		<wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnDeleteConfirmCancel" />
	</wx:NavigationBar>
</form>
</body>
</html>
