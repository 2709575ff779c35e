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
    /// Results tab of the record-results view. Each EditBox field must match a control ID in the
    /// markup to be bound.
    /// </summary>
    public abstract class PlanInspRecResultsTabResults : System.Web.UI.UserControl
    {

        protected EditBox ebReviewResultDate;
        protected EditBox ebReviewComplDate;
		protected EditBox ebInspectionResult;
		protected EditBox ebSameTripInspNo;
        protected EditBox ebOdometerStop;
        protected EditBox ebOdometerStart;
        protected EditBox ebInspBy;
        protected EditBox ebInspHrs;
        protected EditBox ebReviewStartedDate;
		private void Page_Load(object sender, System.EventArgs e)
		{
			//Put user code to initialize the page here

		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the Load handler is attached before base
		/// initialisation runs.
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
}
