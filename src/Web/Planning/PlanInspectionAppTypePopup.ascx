<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.PlanInspectionAppTypePopup" %>
<%-- Search popup over inspection types (OpenCustomSearchWindow): Select returns the chosen row. --%>
<h2>Inspection Types</h2>
<wx:SearchGridLayout ID="SearchGridLayout1" runat="server">
	<wx:GroupBox ID="GroupBox1" runat="server" Caption="Search criteria">
		<wx:EditBox ID="Editbox1" runat="server" Caption="Code" Bind="InspectionType.Code" /><br />
		<wx:EditBox ID="Editbox2" runat="server" Caption="Description" Bind="InspectionType.Description" />
	</wx:GroupBox>
	<wx:NavigationBar ID="nbInspectionTypes" runat="server">
		<wx:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
		<wx:Button ID="btnSelect" runat="server" Text="Select" Method="Select" />
		<wx:Button ID="btnClose" runat="server" Text="Close" Method="Cancel" />
	</wx:NavigationBar>
	<wx:Grid ID="gdSearch" runat="server" Moniker="Welririx.CDR.Planning.InspectionTypeCollection">
		<wx:GridColumn ID="gridColumn1" runat="server" HeaderText="Code" Bind="InspectionType.Code" />
		<wx:GridColumn ID="INSPTYPEDESC" runat="server" HeaderText="Description" Bind="InspectionType.Description" />
		<wx:GridColumn ID="APTYPE" runat="server" HeaderText="Application Type" Bind="InspectionType.ApplicationType.ApplicationType" />
		<wx:GridColumn ID="INSPTYPEKEY" runat="server" HeaderText="Key" Bind="InspectionType.InspectionTypeKey" HideAlways="true" />
	</wx:Grid>
</wx:SearchGridLayout>
