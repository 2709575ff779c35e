/*
 * Code-behind for the code violation page, declaring a comment block, group box, violation and
 * location edit boxes and a navigation bar. It adds no behavior of its own: OnInit runs
 * InitializeComponent, which hooks an empty Page_Load, before the base initialization.
 */
using System;
using System.Web;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Converter = Welririx.Core.Converter;
using Result = Welririx.Core.Result;

namespace Welririx.CDR
{
    public class PlanInspCodeViolation : Welririx.UI.Web.Controls.Page
    {
		protected HTMLComments HTMLComments2;
		protected GroupBox GroupBox5;
		protected EditBox ebCodeViolStatusDateTime;
		protected EditBox ebCodeViolStatus;
		protected EditBox ebCodeViolDateTime;
		protected EditBox ebCodeViolation;
		protected EditBox ebLocation;
		protected NavigationBar NBBldgConditions;
 
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Calling InitializeComponent before base.OnInit puts the Load handler in place before the
        /// page raises Load.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);
        }
        
        #region Web Form Designer generated code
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
