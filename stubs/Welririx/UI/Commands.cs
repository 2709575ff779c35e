// Stand-in of the Welririx framework's page commands (Welririx.UI.Web.Controls): what an applet queues
// with Page.AddCommand for the runtime to apply before the page renders.
using System;
using System.Collections;

namespace Welririx.UI.Web.Controls
{
	public abstract class PageCommand
	{
	}

	// Sets an attribute ("Visible", "Required", "CanView", ...) of a control.
	public class CmdSetControlAttribute : PageCommand
	{
		public CmdSetControlAttribute(string controlID, string attribute, bool value)
		{
			ControlID = controlID;
			Attribute = attribute;
			Value = value;
		}

		public string ControlID { get; private set; }
		public string Attribute { get; private set; }
		public bool Value { get; private set; }
	}

	public class CmdShowTab : PageCommand
	{
		public CmdShowTab(string tabPaneID, string tabPageID, bool visible)
		{
			TabPaneID = tabPaneID;
			TabPageID = tabPageID;
			Visible = visible;
		}

		public string TabPaneID { get; private set; }
		public string TabPageID { get; private set; }
		public bool Visible { get; private set; }
	}

	public class CmdSetValidationMsg : PageCommand
	{
		public CmdSetValidationMsg(string controlID, string message)
		{
			ControlID = controlID;
			Message = message;
		}

		public string ControlID { get; private set; }
		public string Message { get; private set; }
	}

	// Disables a button, or a button of a navigation bar.
	public class CmdSetInternalButtonDisabled : PageCommand
	{
		public CmdSetInternalButtonDisabled(string buttonID, bool disabled)
		{
			ButtonID = buttonID;
			Disabled = disabled;
		}

		public CmdSetInternalButtonDisabled(string barID, string buttonID, bool disabled)
		{
			BarID = barID;
			ButtonID = buttonID;
			Disabled = disabled;
		}

		public string BarID { get; private set; }
		public string ButtonID { get; private set; }
		public bool Disabled { get; private set; }
	}

	// Ticks the grid's rows with these keys.
	public class CmdSelectMultipleGridRows : PageCommand
	{
		public CmdSelectMultipleGridRows(string gridID, ArrayList keys, bool append)
		{
			GridID = gridID;
			Keys = keys;
			Append = append;
		}

		public string GridID { get; private set; }
		public ArrayList Keys { get; private set; }
		public bool Append { get; private set; }
	}

	// Shows or hides an action button and one of its menu commands.
	public class CmdSetActionButtonCommandsVisibility : PageCommand
	{
		public CmdSetActionButtonCommandsVisibility(string buttonID, bool buttonVisible, string commandID, bool commandVisible)
		{
			ButtonID = buttonID;
			ButtonVisible = buttonVisible;
			CommandID = commandID;
			CommandVisible = commandVisible;
		}

		public string ButtonID { get; private set; }
		public bool ButtonVisible { get; private set; }
		public string CommandID { get; private set; }
		public bool CommandVisible { get; private set; }
	}

	// Calls a method of a control on the page.
	public class CmdInvokeMethod : PageCommand
	{
		public CmdInvokeMethod(string controlID, string method)
		{
			ControlID = controlID;
			Method = method;
		}

		public string ControlID { get; private set; }
		public string Method { get; private set; }
	}

	// Tells the page that the record was saved.
	public class CmdUpdateRecordSuccess : PageCommand
	{
	}

	// Shows another user control in a container (VisualApplet.SwapView).
	public class CmdSwapView : PageCommand
	{
		public CmdSwapView(string containerID, string url)
		{
			ContainerID = containerID;
			Url = url;
		}

		public string ContainerID { get; private set; }
		public string Url { get; private set; }
	}

	public class CmdShowMessageBox : PageCommand
	{
		public enum MessageBoxType
		{
			OK,
			Ok,
			Warning
		}
	}
}
