using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Search;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning {
    /// <summary>
    ///		Summary description for PlanInspectionTypePopup.
    /// </summary>
    public abstract class PlanInspectionTypePopup : System.Web.UI.UserControl {
        /// <summary>
        /// ASP.NET assigns each of these protected fields from the child control whose ID matches
        /// the field name, so renaming a field without its control leaves it null at run time.
        /// </summary>
        protected UI.Web.Controls.GridColumn gridColumn1;
        protected UI.Web.Controls.GridColumn gridColumn2;
        protected UI.Web.Controls.GridColumn gridColumn3;
        protected UI.Web.Controls.GridColumn gridColumn4;
        protected UI.Web.Controls.GridColumn gridColumn5;
        protected UI.Web.Controls.GridColumn gridColumn10;
        protected UI.Web.Controls.GridColumn gcApplKey;
        protected UI.Web.Controls.Grid gdSearch;
        protected UI.Web.Controls.UserControlContainer uccAddress;
        protected UI.Web.Controls.EditBox ebInspType;
        protected UI.Web.Controls.CheckBox ckEffectiveOnly;
        protected UI.Web.Controls.SearchGridLayout RG;
        
        protected UI.Web.Controls.GridColumn gridColumn6;

        #region Web Form Designer generated code
        /// Raises OnInit event.
        /// An EventArgs that contains the event data.
        protected override void OnInit(EventArgs e) {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs first so the Load handler is already attached when
            // base.OnInit raises Init and the later lifecycle events follow.
            base.OnInit(e);
        }

        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        private void InitializeComponent() {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        private void Page_Load(object sender, System.EventArgs e) {
        }

    }
}
