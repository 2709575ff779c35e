<%@ Control Language="C#" Inherits="Welririx.UI.Web.Controls.UserControl" %>
<%-- Tab "Attachments" of the viewer and the record-result page: the attachment control (its rights set by the applet). --%>
<wx:AttachmentsCtl ID="AttachmentsCtl1" runat="server" Caption="Attachments" />
