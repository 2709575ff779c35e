<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanInspectionResultCodePopup" %>
<%-- Pick a result code (PlanInspectionResultCodePopupApplet): the codes of the inspections' type filter group; search, Select, delete unused codes. --%>
<!DOCTYPE html>
<html>
<head><title>Result Code Popup</title></head>
<body>
<form id="form1" runat="server">
	<wx:EditBox ID="ebResultCode" runat="server" Caption="Code" Bind="InspectionResult.Code" />
	<wx:EditBox ID="ebCodeDesc" runat="server" Caption="Description" Bind="InspectionResult.Description" />
	<wx:CheckBox ID="ckEffectiveOnly" runat="server" Text="Effective only" />
	<wx:Grid ID="gInspResult" runat="server" Bind="InspectionResults" KeyColumn="gcCode" CanDelete="true">
		<wx:GridColumn ID="gcCode" runat="server" HeaderText="Code" Bind="Code" />
		<wx:GridColumn ID="gcDescription" runat="server" HeaderText="Description" Bind="Description" />
	</wx:Grid>
	<wx:NavigationBar ID="NBPlanInspectionResultCodePopup" runat="server">
		<wx:Button ID="btnSearch" runat="server" Text="Search" Method="OnInspectionResultSearch" />
		<wx:Button ID="btnClear" runat="server" Text="Clear" Method="OnClearSearchCriteria" />
		<wx:Button ID="btnSelect" runat="server" Text="Select" Method="OnInspectionResultSelect" />
		<wx:Button ID="btnClose" runat="server" Text="Close" Method="OnInspectionResultClose" />
	</wx:NavigationBar>
</form>
</body>
</html>
