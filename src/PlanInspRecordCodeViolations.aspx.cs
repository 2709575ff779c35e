/*
 * Code-behind for a page that searches code violations and shows one violated code's details. Its
 * controls form three groups. The first holds the search criteria: an effective-only check box,
 * code, group and description. The second is a result grid with code, group, description, text,
 * effective-date and expiry-date columns. The third shows the violation's date, status, status
 * date and location, with HTML comments. No handler here reads or writes these controls.
 */
#region Using directives

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Events;


using Welririx.CDR;

#endregion

namespace Welririx.CDR.Planning
{
	#region PlanInspRecordCodeViolations

	public class PlanInspRecordCodeViolations : Welririx.UI.Web.Controls.Page
	{


		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.GroupArea gbCodeViolationSearch;
		protected Welririx.UI.Web.Controls.CheckBox ckEffectiveOnly;
		protected Welririx.UI.Web.Controls.EditBox ebCodeViol;
		protected Welririx.UI.Web.Controls.EditBox ebCVGroup;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		/// <summary>
		/// The grid and the six column fields after it make up the search results area.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupArea gbCodeViolationSearchGrid;
		protected Welririx.UI.Web.Controls.Grid gdSearch;
		protected Welririx.UI.Web.Controls.GridColumn gcCodeViol;
		protected Welririx.UI.Web.Controls.GridColumn gcCVGrp;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcCodeViolText;
		protected Welririx.UI.Web.Controls.GridColumn gcEffDate;
		protected Welririx.UI.Web.Controls.GridColumn gcExpDate;
		/// <summary>
		/// These fields describe a single violated code and are separate from the search criteria
		/// above.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupArea gbViolatedCode;
		protected Welririx.UI.Web.Controls.EditBox ebViolatedDateTime;
		protected Welririx.UI.Web.Controls.EditBox ebViolatedStatus;
		protected Welririx.UI.Web.Controls.EditBox ebViolatedStatusDateTime;
		protected Welririx.UI.Web.Controls.EditBox ebViolatedLocation;
		protected Welririx.UI.Web.Controls.GroupBox gbHtmlComments;
		protected Welririx.UI.Web.Controls.HTMLComments htmlCodeViolationComments;

		/// <summary>
		/// The load handler is empty, so the controls keep whatever the markup and base Page give
		/// them.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			//Put user code to initialize the page here
		}

	}
	#endregion

}
