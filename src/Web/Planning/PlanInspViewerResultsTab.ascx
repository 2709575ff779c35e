<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.PlanInspViewerResultsTab" %>
<%-- Viewer tab "Results": the recorded result (Record Results changes it) and the same-trip inspection. --%>
<wx:EditBox ID="ebInspResult" runat="server" Caption="Result" Bind="Inspection.InspectionResult" ReadOnly="true" />
<wx:EditBox ID="ebInspBy" runat="server" Caption="Inspected by" Bind="Inspection.InspectedBy" ReadOnly="true" /><br />
<wx:EditBox ID="ebInspStartedDate" runat="server" Caption="Started" Bind="Inspection.StartDateTime" Format="Date" ReadOnly="true" />
<wx:EditBox ID="ebInspStartedTime" runat="server" Bind="Inspection.StartDateTime" Format="Time" ReadOnly="true" />
<wx:EditBox ID="ebInspComplDate" runat="server" Caption="Completed" Bind="Inspection.CompletedDateTime" Format="Date" ReadOnly="true" />
<wx:EditBox ID="ebInspComplTime" runat="server" Bind="Inspection.CompletedDateTime" Format="Time" ReadOnly="true" /><br />
<wx:EditBox ID="ebInspResultDate" runat="server" Caption="Result date" Bind="Inspection.ResultDateTime" Format="Date" ReadOnly="true" />
<wx:EditBox ID="ebInspResultTime" runat="server" Bind="Inspection.ResultDateTime" Format="Time" ReadOnly="true" />
<wx:EditBox ID="ebInspResultBy" runat="server" Caption="Result by" Bind="Inspection.ResultBy" ReadOnly="true" /><br />
<wx:EditBox ID="ebInspOdometerStart" runat="server" Caption="Odometer start" Bind="Inspection.OdometerStart" ReadOnly="true" />
<wx:EditBox ID="ebInspOdometerStop" runat="server" Caption="Odometer stop" Bind="Inspection.OdometerStop" ReadOnly="true" />
<wx:EditBox ID="ebInspHrs" runat="server" Caption="Hours" Bind="Inspection.InspectionHours" ReadOnly="true" /><br />
<wx:EditBox ID="ebInspSameTripInsp" runat="server" Caption="Same trip inspection #" Bind="Inspection.SameTripInspection" Method="OnPlanInspectionPopup" />
