<%@ Page Language="C#" Inherits="Welririx.CDR.Planning.PlanInspectionViewerDetail" %>
<%-- Viewer of one inspection detail (PlanInspectionViewerDetailApplet): Next/Previous, Edit, Save, Save & Close; tabs details and comments. --%>
<!DOCTYPE html>
<html>
<head><title>Inspection Detail</title></head>
<body>
<form id="form1" runat="server">
	<wx:NavigationBar ID="nbDetail" runat="server">
		<wx:Button ID="btPrevious" runat="server" Text="Previous" Method="InfoPrevious" />
		<wx:Button ID="btNext" runat="server" Text="Next" Method="InfoNext" />
		<wx:Button ID="btEdit" runat="server" Text="Edit" Method="InfoEditButtonClicked" Argument="tpViewerDetail" />
		<wx:Button ID="btCancelEdit" runat="server" Text="Cancel" Method="InfoCancelButtonClicked" />
		<wx:Button ID="btnSave" runat="server" Text="Save" Method="OnSave" />
		<wx:Button ID="btnSaveClose" runat="server" Text="Save &amp; Close" Method="OnClickSaveAndClose" />
	</wx:NavigationBar>
	<wx:TabPane ID="tpViewerDetail" runat="server">
		<wx:TabPage ID="tbDetail" runat="server" Caption="Details" Method="Rule_swpDetails" />
		<wx:TabPage ID="tbComment" runat="server" Caption="Comments" Method="OnSelectComments" />
	</wx:TabPane>
	<%-- The pane the page declares; the applet fills tpViewerDetail. --%>
	<wx:TabPane ID="tpApplicationDetail" runat="server" Visible="false" />
</form>
</body>
</html>
