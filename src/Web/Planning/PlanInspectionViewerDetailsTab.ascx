<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.PlanInspectionViewerDetailsTab" %>
<%-- Detail viewer tab "Details": the detail, its inspection and type; the type's page extensions go into UserControlUcc. --%>
<wx:EditBox ID="ebDetailNo" runat="server" Caption="Detail #" Bind="InspectionDetail.InspectionDetailKey" ReadOnly="true" />
<wx:EditBox ID="ebInspNo" runat="server" Caption="Inspection #" Bind="InspectionDetail.Inspection.InspectionKey" ReadOnly="true" /><br />
<wx:EditBox ID="ebDetailType" runat="server" Caption="Detail type" Bind="InspectionDetail.InspectionDetailType.Description" ReadOnly="true" />
<wx:UserControlContainer ID="UserControlUcc" runat="server" />
