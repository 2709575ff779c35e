<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.PlanInspectionViewerDetailCommentsTab" %>
<%-- Detail viewer tab "Comments": the detail's comments. --%>
<wx:HTMLComments ID="hcComments" runat="server" Caption="Comments" Bind="InspectionDetail.Comments" />
