/*
 * Code-behind for a user control with a single label field; OnInit calls InitializeComponent
 * before the base, which hooks an empty Page_Load, so the control adds no behavior of its own.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

   
namespace Welririx.CDR.Planning
{
    public abstract class NoPlanInspCodeViolationGrid : System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.Label Label1;

        private void Page_Load(object sender, System.EventArgs e)
        {

        }

        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {

            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
