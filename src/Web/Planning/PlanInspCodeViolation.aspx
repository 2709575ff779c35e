<%@ Page Language="C#" Inherits="Welririx.CDR.PlanInspCodeViolation" %>
<%-- One code violation (PlanInspCodeViolationApplet, Update; PlanInspCodeViolationGroupApplet): its code, dates, status, location, comments. --%>
<!DOCTYPE html>
<html>
<head><title>Code Violation</title></head>
<body>
<form id="form1" runat="server">
	<wx:EditBox ID="ebCodeViolation" runat="server" Caption="Code" Bind="InspectionCodeViolation.CodeViolation" />
	<wx:EditBox ID="ebCodeViolDateTime" runat="server" Caption="Date" Bind="InspectionCodeViolation.ViolationDateTime" /><br />
	<wx:EditBox ID="ebCodeViolStatus" runat="server" Caption="Status" Bind="InspectionCodeViolation.ViolationStatus" />
	<wx:EditBox ID="ebCodeViolStatusDateTime" runat="server" Caption="Status date" Bind="InspectionCodeViolation.StatusDateTime" /><br />
	<wx:EditBox ID="ebLocation" runat="server" Caption="Location" Bind="InspectionCodeViolation.Location" />
	<wx:GroupBox ID="GroupBox5" runat="server" Caption="Comments">
		<wx:HTMLComments ID="HTMLComments2" runat="server" Bind="InspectionCodeViolation.Comments" />
	</wx:GroupBox>
	<wx:NavigationBar ID="NBBldgConditions" runat="server">
		<wx:Button ID="btnSave" runat="server" Text="Save" Method="OnCodeSave" />
		<wx:Button ID="btnClose" runat="server" Text="Close" Method="OnCloseCondition" />
	</wx:NavigationBar>
</form>
</body>
</html>
