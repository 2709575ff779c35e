// Stand-in of the Welririx framework's web controls (Welririx.UI.Web.Controls): plain ASP.NET controls
// carrying the properties the module's views and applets use.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Welririx.UI.Web.Controls
{
	public class Page : System.Web.UI.Page
	{
	}

	public class InfoViewerPage : Page
	{
	}

	public class EditBox : TextBox
	{
		public string Bind { get; set; }
	}

	public class CheckBox : System.Web.UI.WebControls.CheckBox
	{
		public string Bind { get; set; }
	}

	public class HTMLComments : TextBox
	{
		public string Bind { get; set; }
	}

	public class Label : System.Web.UI.WebControls.Label
	{
	}

	public class Button : System.Web.UI.WebControls.Button
	{
		public string Method { get; set; }
	}

	public class TextButton : Button
	{
	}

	public class MenuCommand : Button
	{
	}

	public class MenuCommandCollection : System.Collections.Generic.List<MenuCommand>
	{
	}

	public class NavigationBar : Panel
	{
	}

	public class GroupBox : Panel
	{
	}

	public class GroupArea : Panel
	{
	}

	public class TabPane : Panel
	{
	}

	public class TabPage : Panel
	{
	}

	public class UserControlContainer : Panel
	{
	}

	public class TextTemplate : Panel
	{
	}

	public class SearchRange : Panel
	{
		public string Bind { get; set; }
	}

	public class SearchGridLayout : Panel
	{
	}

	public class AttachmentsCtl : Panel
	{
	}

	public class GridColumn : Control
	{
		public string Bind { get; set; }
	}

	public class Grid : WebControl
	{
		public string Bind { get; set; }
	}

	public class GridState
	{
	}
}
