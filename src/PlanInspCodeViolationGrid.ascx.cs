using System;
using System.Web.UI;

namespace Welririx.CDR.Planning
{
    public abstract class PlanInspCodeViolationGrid : UserControl
    {
        /// <summary>
        /// Protected so the markup's control with this ID binds to the field.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gInspCodeViols;

        private void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit raises Init, so Page_Load is subscribed
        /// before Load fires.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
