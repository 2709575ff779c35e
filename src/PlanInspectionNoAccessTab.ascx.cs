/*
 * An abstract user control with no fields and no logic; OnInit only wires an empty Page_Load
 * handler.
 */
using Welririx.UI.Web.Controls;
using System;

namespace Welririx.CDR.Planning
{

    public abstract class PlanInspectionNoAccessTab : System.Web.UI.UserControl
    {
        private void Page_Load(object sender, EventArgs e)
        {

        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
