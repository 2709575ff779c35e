<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanComplianceInfo" %>
<%-- Compliance information (record-result applets): the status and date the open code violations get. --%>
<!DOCTYPE html>
<html>
<head><title>Compliance Information</title></head>
<body>
<form id="form1" runat="server">
	<wx:TextTemplate ID="ttComplianceInfo" runat="server">The inspection has open code violations: give the status they get.</wx:TextTemplate>
	<wx:EditBox ID="EBViolationStatus" runat="server" Caption="Violation status" Bind="InspectionCodeViolation.ViolationStatus" /><br />
	<wx:EditBox ID="EBStatusDateTime" runat="server" Caption="Status date" Bind="InspectionCodeViolation.StatusDateTime" />
	<wx:NavigationBar ID="NBPlanComplianceInfo" runat="server">
		<wx:Button ID="btnOK" runat="server" Text="OK" Method="OnComplyOkay" />
		<wx:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancelClick" />
	</wx:NavigationBar>
</form>
</body>
</html>
