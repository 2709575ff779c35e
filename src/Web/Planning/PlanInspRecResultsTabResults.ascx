<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.PlanInspRecResultsTabResults" %>
<%-- Record-result tab "Results": result code, inspector, dates, hours, odometer, same-trip inspection. --%>
<wx:EditBox ID="ebInspectionResult" runat="server" Caption="Result" Bind="Inspection.InspectionResult" Method="OnResultCodePopup" />
<wx:EditBox ID="ebInspBy" runat="server" Caption="Inspected by" Bind="Inspection.InspectedBy" /><br />
<wx:EditBox ID="ebReviewStartedDate" runat="server" Caption="Started" Bind="Inspection.StartDateTime" />
<wx:EditBox ID="ebReviewComplDate" runat="server" Caption="Completed" Bind="Inspection.CompletedDateTime" />
<wx:EditBox ID="ebReviewResultDate" runat="server" Caption="Result date" Bind="Inspection.ResultDateTime" /><br />
<wx:EditBox ID="ebInspHrs" runat="server" Caption="Hours" Bind="Inspection.InspectionHours" />
<wx:EditBox ID="ebOdometerStart" runat="server" Caption="Odometer start" Bind="Inspection.OdometerStart" />
<wx:EditBox ID="ebOdometerStop" runat="server" Caption="Odometer stop" Bind="Inspection.OdometerStop" /><br />
<wx:EditBox ID="ebSameTripInspNo" runat="server" Caption="Same trip inspection #" Bind="Inspection.SameTripInspection" Method="OnPlanInspectionPopup" />
