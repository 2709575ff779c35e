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
using Welririx.Core.Data;
using Welririx.UI.Web.Events;


using Welririx.CDR;

#endregion

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Information tab of the inspection viewer, showing application details. Field names must stay
	/// equal to the markup control IDs.
	/// </summary>
	public abstract class PlanInspViewerInfoTab : System.Web.UI.UserControl
	{
		protected EditBox ebAPNo;
		protected EditBox ebApplicationType;
		protected EditBox ebWorkType;
		protected EditBox ebOccupancyType;
		protected EditBox ebPlanningArea;
		protected EditBox ebPriority;
		protected EditBox ebNoOfPlans;
		protected EditBox ebNoOfPages;
		protected EditBox ebDeclaredValuation;
		protected EditBox ebCalculatedValuation;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so Page_Load is attached before base
		/// initialisation; the same pattern is used in each tab below.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}

	/// <summary>
	/// Inspection tab of the viewer: call, schedule, assignment, location and comments fields.
	/// </summary>
	public abstract class PlanInspViewerInspectionTab : System.Web.UI.UserControl
	{
		protected EditBox ebInspCallDate;
		protected EditBox ebInspCallTime;
		protected EditBox ebInspCallBy;
		protected EditBox ebInspSched;
		protected EditBox ebInspSchedTime;
		protected EditBox ebInspSchedBy;
		protected EditBox ebInspAssignedTo;
		protected EditBox ebInspTimePref;
		protected HTMLComments htmlcComments;
		protected GroupBox gbComments;
		protected EditBox ebInspLocation;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}

	/// <summary>
	/// Results tab of the viewer. ebInspHrs also exists in PlanInspRecResultsTabResults, but each
	/// class binds only its own markup.
	/// </summary>
	public abstract class PlanInspViewerResultsTab : System.Web.UI.UserControl
	{
		protected EditBox ebInspBy;
		protected EditBox ebInspStartedDate;
		protected EditBox ebInspStartedTime;
		protected EditBox ebInspComplDate;
		protected EditBox ebInspComplTime;
		protected EditBox ebInspResult;
		protected EditBox ebInspResultDate;
		protected EditBox ebInspResultTime;
		protected EditBox ebInspResultBy;
		protected EditBox ebInspOdometerStart;
		protected EditBox ebInspOdometerStop;
        protected EditBox ebInspHrs;
		protected EditBox ebInspSameTripInsp;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
