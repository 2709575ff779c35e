/*
 * Declares the code-behind class for a page built on InfoViewerPage: a set of protected control
 * fields, an empty load handler and the wiring that hooks it up. ASP.NET assigns each protected
 * field from the markup control whose ID matches the field name, so renaming a field on only one
 * side leaves that field null at run time. OnInit attaches Page_Load to the Load event and then
 * calls the base class. None of the methods in this class reads or writes the control fields.
 */
namespace Welririx.CDR.Planning
{
	using System;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using Welririx.CDR;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using Welririx.UI.Web.Controls;

	/// <summary>
	///		Viewer page for a planning application inspection.
	/// </summary>
	public class PlanInspectionViewer : Welririx.UI.Web.Controls.InfoViewerPage
	{
		/// <summary>
		/// The plain ASP.NET TextBox and Label fields sit among the library controls; they are
		/// declared here and nothing in this class uses them.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		/// <summary>
		/// Each EditBox here is only declared, never filled; whatever text it shows comes from
		/// outside the methods of this class.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebAPNo;
		protected Welririx.UI.Web.Controls.EditBox ebApplicationType;
		protected Welririx.UI.Web.Controls.EditBox ebWorkType;
		protected Welririx.UI.Web.Controls.EditBox ebOccupancyType;
		protected Welririx.UI.Web.Controls.EditBox ebPlanningArea;
		protected Welririx.UI.Web.Controls.EditBox ebPriority;
		protected Welririx.UI.Web.Controls.EditBox ebNoOfPlans;
		protected Welririx.UI.Web.Controls.EditBox ebNoOfPages;
		protected Welririx.UI.Web.Controls.EditBox ebDeclaredValuation;
		protected Welririx.UI.Web.Controls.EditBox ebParentAPNo;
		/// <summary>
		/// The container field's type is all that is declared here, so what it hosts is not set by
		/// this class.
		/// </summary>
		protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
		protected Welririx.UI.Web.Controls.GroupBox ivpProperty;
		/// <summary>
		/// These GridColumn fields stand alone because the grid that owns them has no field of its
		/// own; only columns need a matching ID to be assigned.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantCapacity;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantCapacityType;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantCoName;
		protected Welririx.UI.Web.Controls.GridColumn gcPrimaryApplicant;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantEffective;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantExpire;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantComments;
		protected Welririx.UI.Web.Controls.GroupBox ivpApplInfo;
		protected Welririx.UI.Web.Controls.EditBox ebInspNo;
		protected Welririx.UI.Web.Controls.GroupBox ivpInspInfo;
		protected Welririx.UI.Web.Controls.GroupBox ivpResults;
		protected Welririx.UI.Web.Controls.EditBox ebInspType;
		protected Welririx.UI.Web.Controls.EditBox ebInspTypeNo;
		protected Welririx.UI.Web.Controls.EditBox ebInspCallDate;
		protected Welririx.UI.Web.Controls.EditBox ebInspCallTime;
		protected Welririx.UI.Web.Controls.EditBox ebInspCallBy;
		protected Welririx.UI.Web.Controls.EditBox ebInspSchedBy;
		protected Welririx.UI.Web.Controls.EditBox ebInspSchedTime;
		protected Welririx.UI.Web.Controls.EditBox ebInspSched;
		protected Welririx.UI.Web.Controls.EditBox ebApplLocation;
		protected Welririx.UI.Web.Controls.EditBox ebInspAssignedTo;
		protected Welririx.UI.Web.Controls.EditBox ebInspTimePref;
		protected Welririx.UI.Web.Controls.EditBox ebInspLocation;
		protected Welririx.UI.Web.Controls.EditBox ebInspResult;
		protected Welririx.UI.Web.Controls.EditBox ebInspBy;
		protected Welririx.UI.Web.Controls.EditBox ebInspStartedDate;
		protected Welririx.UI.Web.Controls.EditBox ebInspStartedTime;
		protected Welririx.UI.Web.Controls.EditBox ebInspComplDate;
		protected Welririx.UI.Web.Controls.EditBox ebInspComplTime;
		protected Welririx.UI.Web.Controls.EditBox ebInspResultDate;
		protected Welririx.UI.Web.Controls.EditBox ebInspResultTime;
		protected Welririx.UI.Web.Controls.EditBox ebInspResultBy;
		protected Welririx.UI.Web.Controls.EditBox ebInspOdometerStart;
		protected Welririx.UI.Web.Controls.EditBox ebInspOdometerStop;
		protected Welririx.UI.Web.Controls.EditBox ebInspSameTripInsp;
		/// <summary>
		/// Unlike the applicant columns above, this set of columns has its Grid declared as a
		/// field, so code here could reach the grid itself.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gInspCodeViols;
		protected Welririx.UI.Web.Controls.GridColumn gcCodeViolCode;
		protected Welririx.UI.Web.Controls.GridColumn gcCodeViolDateTime;
		protected Welririx.UI.Web.Controls.GridColumn gcCodeViolStatus;
		protected Welririx.UI.Web.Controls.GridColumn gcCodeViolStatusDateTime;
		protected Welririx.UI.Web.Controls.GridColumn gcCodeViolLocation;
		protected Welririx.UI.Web.Controls.GridColumn gcCodeViolComments;
		protected Welririx.UI.Web.Controls.NavigationBar nbPlanInspectionViewer;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		/// <summary>
		/// Tab pages, buttons and the menu command are declared without any handlers in this class,
		/// so clicking them runs no code from here.
		/// </summary>
		protected Welririx.UI.Web.Controls.TabPane tpApplInfo;
		protected Welririx.UI.Web.Controls.TabPage tabPage1;
		protected Welririx.UI.Web.Controls.TabPage tabPage2;
		protected Welririx.UI.Web.Controls.TabPage tabPage3;
		protected Welririx.UI.Web.Controls.Button btPrevious;
		protected Welririx.UI.Web.Controls.Button btNext;
		protected Welririx.UI.Web.Controls.MenuCommand mcInspRecordResults;
		protected Welririx.UI.Web.Controls.TabPage tabPage7;
		protected Welririx.UI.Web.Controls.TabPage tpgInspectionDetailsPage;
		protected System.Web.UI.WebControls.Label Label1;
		
		/// <summary>
		/// Runs on every request, first load and postback alike, once OnInit has attached it; it
		/// currently adds nothing to what the base page does.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		
		#region Web Form Designer generated code
		
		/// <summary>
		///         Raises OnInit event.
		///     </summary>
		protected override void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			this.InitializeComponent();
			// Called after the handler is attached, so Page_Load is in place well before the Load
			// phase; calling the base keeps InfoViewerPage's own Init work running.
			base.OnInit(e);
		}
		
		/// <summary>
		///         Required method for Designer support - do not modify
		///         the contents of this method with the code editor.
		///     </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Nothing is set up here, because the control fields are only assigned later while the
		/// page is built from its markup.
		/// </summary>
		public PlanInspectionViewer()
		{
		}
	}
}
