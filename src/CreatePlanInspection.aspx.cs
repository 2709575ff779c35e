using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
    /// <summary>
    /// Display the planning inspection information.
    /// </summary>
    public class CreatePlanInspection : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// These fields are populated from the matching control IDs, so a field's name must stay in
        /// step with its control ID.
        /// </summary>
        protected NavigationBar nbCreatePlanInspType;
        protected EditBox ebApplicationNumber;
        protected EditBox ebInspectionType;
        protected EditBox ebCallDateTime;
        protected EditBox ebScheduledDateTime;
        protected EditBox ebLocation;
        protected EditBox ebAssignedTo;
        protected EditBox ebTimePreference;
        protected GroupBox GroupBox1;
        protected HTMLComments hcComments;
        protected AttachmentsCtl AttachmentsCtl1;
        protected GroupBox Groupbox2;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // The applet is named by its full type name in a string, so renaming
            // CreatePlanInspectionApplet means changing this value too.
            this.Applet = "Welririx.CDR.Planning.CreatePlanInspectionApplet";
            this.HeaderTitle = "Create Planning Inspection";
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #region Web Form Designer generated code
        /// <summary>
        /// Initialize the page.
        /// </summary>
        /// <param name="e">The args.</param>
        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            this.InitializeComponent();
            // InitializeComponent runs before base initialisation, so the Load handler is attached
            // before the page goes on to load.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
