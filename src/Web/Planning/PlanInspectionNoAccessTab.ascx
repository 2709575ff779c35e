<%@ Control Language="C#" Inherits="Welririx.CDR.Planning.PlanInspectionNoAccessTab" %>
<%-- Viewer tab shown when the user may see none of the others. --%>
<p>You do not have access to view the information of this inspection.</p>
