<%@ Control Language="C#" Inherits="Welririx.UI.Web.Controls.UserControl" %>
<%-- Viewer tab "Site Property": the application's address, parcel, property and asset, and their viewers. --%>
<wx:EditBox ID="ebAddress" runat="server" Caption="Address" Bind="Inspection.PlanningApplication.Address.FullAddress" ReadOnly="true" />
<wx:Button ID="btAddressViewer" runat="server" Text="View address" Method="OnAddressInfoViewer" /><br />
<wx:EditBox ID="ebParcel" runat="server" Caption="Parcel" Bind="Inspection.PlanningApplication.Parcel" ReadOnly="true" />
<wx:Button ID="btParcelViewer" runat="server" Text="View parcel" Method="OnParcelInfoViewer" /><br />
<wx:EditBox ID="ebPropertyID" runat="server" Caption="Property" Bind="Inspection.PlanningApplication.Property" ReadOnly="true" />
<wx:Button ID="btPropertyViewer" runat="server" Text="View property" Method="OnPropertyInfoViewer" /><br />
<wx:EditBox ID="ebAsset" runat="server" Caption="Asset" Bind="Inspection.PlanningApplication.Asset" ReadOnly="true" />
<wx:Button ID="btAssetViewer" runat="server" Text="View asset" Method="OnAssetInfoViewer" /><br />
<wx:EditBox ID="ebApplLocation" runat="server" Caption="Location" ReadOnly="true" />
<wx:Button ID="btApplicationViewer" runat="server" Text="View application" Method="OnApplicationViewer" />
