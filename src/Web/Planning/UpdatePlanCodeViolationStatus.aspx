<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.UpdatePlanCodeViolationStatus" %>
<%-- Update the status of the ticked code violations (PlanUpdateCodeViolationStatusApplet): status, status date, comment. --%>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>Update Code Violation Status</title></head>
<body>
<form id="Form1" runat="server">
	<wx:GroupArea ID="gbViolatedCode" runat="server" Caption="New status">
		<wx:EditBox ID="ebStatus" runat="server" Caption="Status" Bind="InspectionCodeViolation.ViolationStatus" />
		<wx:EditBox ID="ebViolatedStatusDateTime" runat="server" Caption="Status date" Bind="InspectionCodeViolation.StatusDateTime" />
	</wx:GroupArea>
	<wx:GroupBox ID="GroupBox2" runat="server" Caption="Comment">
		<wx:HTMLComments ID="ebCVComments" runat="server" Bind="InspectionCodeViolation.Comments" />
	</wx:GroupBox>
	<wx:NavigationBar ID="NavigationBar1" runat="server">
		<wx:Button ID="btnSave" runat="server" Text="Save" Method="OnClickSaveUpdateStatus" />
	</wx:NavigationBar>
</form>
</body>
</html>
