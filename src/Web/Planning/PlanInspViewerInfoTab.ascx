<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.PlanInspViewerInfoTab" %>
<%-- Viewer tab "Application Information": the inspection's application (fields a milestone constraint may hide or lock). --%>
<wx:EditBox ID="ebAPNo" runat="server" Caption="A/P #" Bind="Inspection.PlanningApplication.ApplicationNumber" ReadOnly="true" />
<wx:EditBox ID="ebApplicationType" runat="server" Caption="Application type" Bind="Inspection.PlanningApplication.ApplicationType.ApplicationType" ReadOnly="true" /><br />
<wx:EditBox ID="ebWorkType" runat="server" Caption="Work type" /><wx:EditBox ID="ebWorkTypeDesc" runat="server" /><br />
<wx:EditBox ID="ebOccupancyType" runat="server" Caption="Occupancy type" /><wx:EditBox ID="ebOccupancyTypeDesc" runat="server" /><br />
<wx:EditBox ID="ebPriority" runat="server" Caption="Priority" /><wx:EditBox ID="ebPriorityDesc" runat="server" /><br />
<wx:EditBox ID="ebPlanningArea" runat="server" Caption="Planning area" />
<wx:EditBox ID="ebSubdivision" runat="server" Caption="Subdivision" /><br />
<wx:EditBox ID="ebNoOfPlans" runat="server" Caption="Plan sets" />
<wx:EditBox ID="ebNoOfPages" runat="server" Caption="Pages" /><br />
<wx:EditBox ID="ebDeclaredValuation" runat="server" Caption="Declared valuation" />
<wx:EditBox ID="ebCalculatedValuation" runat="server" Caption="Calculated valuation" /><br />
<wx:EditBox ID="ebSizeArea" runat="server" Caption="Area" /><wx:EditBox ID="ebUOM" runat="server" Caption="Unit" />
<wx:EditBox ID="ebSizeDescription" runat="server" Caption="Area description" /><br />
<wx:EditBox ID="ebPhaseName" runat="server" Caption="Worksheet name" />
<wx:EditBox ID="ebPhaseNumber" runat="server" Caption="Worksheet #" /><br />
<wx:HTMLComments ID="ebComments" runat="server" Caption="Work comments" />
