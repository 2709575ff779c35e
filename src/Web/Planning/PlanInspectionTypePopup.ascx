<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.PlanInspectionTypePopup" %>
<%-- Inspection type popup (PlanInspectionTypePopupApplet): effective types of the application's type; Select returns the row. --%>
<h2>Inspection Types</h2>
<wx:SearchGridLayout ID="RG" runat="server">
	<wx:GroupBox ID="gbSearchCriteria" runat="server" Caption="Search criteria">
		<wx:EditBox ID="ebInspType" runat="server" Caption="Code" Bind="InspectionType.Code" /><br />
		<wx:CheckBox ID="ckEffectiveOnly" runat="server" Text="Effective only" Checked="true" />
		<wx:UserControlContainer ID="uccAddress" runat="server" />
	</wx:GroupBox>
	<wx:NavigationBar ID="nbInspectionTypes" runat="server">
		<wx:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
		<wx:Button ID="btnSelect" runat="server" Text="Select" Method="Select" />
		<wx:Button ID="btnClose" runat="server" Text="Close" Method="Cancel" />
	</wx:NavigationBar>
	<wx:Grid ID="gdSearch" runat="server" Moniker="Welririx.CDR.Planning.InspectionTypeCollection">
		<wx:GridColumn ID="gridColumn1" runat="server" HeaderText="Key" Bind="InspectionType.InspectionTypeKey" HideAlways="true" />
		<wx:GridColumn ID="INSPTYPE" runat="server" HeaderText="Code" Bind="InspectionType.Code" />
		<wx:GridColumn ID="gridColumn2" runat="server" HeaderText="Description" Bind="InspectionType.Description" />
		<wx:GridColumn ID="gcApplicationType" runat="server" HeaderText="Application Type" Bind="InspectionType.ApplicationType.ApplicationType" HideAlways="true" />
		<wx:GridColumn ID="gcApplKey" runat="server" HeaderText="Application Type Key" Bind="InspectionType.ApplicationType.ApplicationTypeKey" HideAlways="true" />
		<wx:GridColumn ID="gridColumn3" runat="server" HeaderText="Effective" Bind="InspectionType.EffectiveDate" />
		<wx:GridColumn ID="gridColumn4" runat="server" HeaderText="Expires" Bind="InspectionType.ExpireDate" />
		<wx:GridColumn ID="gridColumn5" runat="server" HeaderText="Add-on Process State" Bind="InspectionType.AddOnProcessState.ProcessStateKey" HideAlways="true" />
		<wx:GridColumn ID="gridColumn6" runat="server" HeaderText="Schedule Condition" Bind="InspectionType.ScheduleConditionFormula.HandlerKey" HideAlways="true" />
		<wx:GridColumn ID="gridColumn10" runat="server" HeaderText="Application Type #" Bind="InspectionType.ApplicationType" HideAlways="true" />
	</wx:Grid>
</wx:SearchGridLayout>
