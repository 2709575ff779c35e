<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanInspectionDetailsPopup" %>
<%-- Pick an inspection detail type (PlanInspectionDetailsPopupApplet): ticking a row enables Select, which returns its key. --%>
<!DOCTYPE html>
<html>
<head><title>Inspection Detail Types</title></head>
<body>
<form id="form1" runat="server">
	<wx:Grid ID="InspectionDetailTypeGrid" runat="server" KeyColumn="APPLANINSPDTLTYPEKEY" SelectMethod="OnRowSelected">
		<wx:GridColumn ID="intName" runat="server" HeaderText="Key" Bind="APPLANINSPDTLTYPEKEY" HideAlways="true" />
		<wx:GridColumn ID="gridColumn1" runat="server" HeaderText="Detail type" Bind="InspectionDetailType.Description" />
		<wx:GridColumn ID="gridColumn2" runat="server" HeaderText="Add-on condition" Bind="InspectionDetailType.AddOnConditionFormula.HandlerDisplayName" />
		<wx:GridColumn ID="gridColumn3" runat="server" HeaderText="Order" Bind="InspectionDetailType.DisplayOrder" />
		<wx:GridColumn ID="gridColumn4" runat="server" HeaderText="Page" Bind="InspectionDetailType.PagePath" HideAlways="true" />
		<wx:GridColumn ID="gridColumn5" runat="server" HeaderText="Class" Bind="InspectionDetailType.ClassName" HideAlways="true" />
		<wx:GridColumn ID="gridColumn6" runat="server" HeaderText="Access" Bind="ACCESSID" HideAlways="true" />
	</wx:Grid>
	<wx:NavigationBar ID="PageNavBar" runat="server">
		<wx:Button ID="NavBarSelectButton" runat="server" Text="Select" Method="OnGridSelected" />
		<wx:Button ID="button1" runat="server" Visible="false" />
		<wx:Button ID="button2" runat="server" Visible="false" />
		<wx:Button ID="button3" runat="server" Visible="false" />
	</wx:NavigationBar>
</form>
</body>
</html>
