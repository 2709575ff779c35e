<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.PlanInspectionViewerDetails" %>
<%-- Tab "Inspection Details" of the viewer and the record-result page: the inspection's details; a key opens the detail viewer. --%>
<wx:Grid ID="gridInspectionDetails" runat="server" Bind="Inspection.InspectionDetails" CanAdd="true" CanDelete="true" AddMethod="OnAddInspectionDetail">
	<wx:GridColumn ID="gcKey" runat="server" HeaderText="Detail #" Bind="InspectionDetailKey" Zoom="Welririx.CDR.Planning.PlanInspectionViewerDetailApplet" />
	<wx:GridColumn ID="gridColumn1" runat="server" HeaderText="Detail type" Bind="InspectionDetailType.Description" />
	<wx:GridColumn ID="gcComments" runat="server" HeaderText="Comments" Bind="Comments" />
</wx:Grid>
