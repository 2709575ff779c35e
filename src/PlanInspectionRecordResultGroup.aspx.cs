/*
 * Code-behind for a web page holding edit boxes for recording inspection results, along with a
 * group box, a navigation bar and a user control container. OnInit wires the Load and result-date
 * TextChanged handlers before the base initialization runs.
 */
namespace Welririx.CDR.Planning
{
	#region Using Directives

	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.SessionState;
	using Welririx.Search;
	using Welririx.Core;
	using Welririx.UI.Web.Controls;

	#endregion Using Directives

	#region PlanInspectionRecordResultGroup Class

	public class PlanInspectionRecordResultGroup : Welririx.UI.Web.Controls.Page
	{
        #region Fields

        /// <summary>
        /// Fields are protected so the page class generated from the markup can assign the controls
        /// declared there with matching IDs.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebInspBy;
		
		protected Welririx.UI.Web.Controls.EditBox ebInspStartedDate;

        protected Welririx.UI.Web.Controls.EditBox ebInspComplDate;

        protected Welririx.UI.Web.Controls.EditBox ebInspResult;

        protected Welririx.UI.Web.Controls.EditBox ebInspResultDate;

        protected Welririx.UI.Web.Controls.EditBox ebInspHrs;

        protected Welririx.UI.Web.Controls.EditBox ebInspOdometerStart;

        protected Welririx.UI.Web.Controls.EditBox ebInspOdometerStop;
    
        protected Welririx.UI.Web.Controls.UserControlContainer uccSwap;
        
        protected Welririx.UI.Web.Controls.GroupBox gbMain;
        
        protected Welririx.UI.Web.Controls.NavigationBar nbInspectionResults;
        
        protected Welririx.UI.Web.Controls.EditBox ebSameTripInspNo;

        #endregion Fields

        #region Events

        private void Page_Load(object sender, System.EventArgs e)
        {   
        }
        
        protected override void OnInit(EventArgs e)
        {
            // Handlers are attached before base.OnInit raises Init, so they are in place before
            // Load fires.
            InitializeComponent();
            base.OnInit(e);
 
        }

		private void InitializeComponent()
		{    
			this.ebInspResultDate.TextChanged += new System.EventHandler(this.ebInspResultDate_TextChanged);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		
        #endregion Events

        #region Methods

        private void ebInspResultDate_TextChanged(object sender, System.EventArgs e)
        {

        }

        #endregion Methods
    }

    #endregion PlanInspectionRecordResultGroup Class
}
