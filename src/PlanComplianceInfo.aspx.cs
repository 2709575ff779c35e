/*
 * Code-behind for the compliance information page, declaring its text template, violation status
 * boxes and navigation bar and setting the header title. OnInit runs InitializeComponent before
 * the base initialization, so the title is set there and set again by Page_Load on every load.
 */
using System;
using System.Web;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;
using Converter = Welririx.Core.Converter;
using Result = Welririx.Core.Result;
using Welririx.CDR;
using Welririx.UI.Web.Events;
using System.Drawing.Design;

namespace Welririx.CDR.Planning
{
    public class PlanComplianceInfo : Welririx.UI.Web.Controls.Page
    {
        protected TextTemplate ttComplianceInfo;
        protected EditBox EBViolationStatus;
        protected EditBox EBStatusDateTime;
        protected NavigationBar NBPlanComplianceInfo;

        private void Page_Load(object sender, System.EventArgs e)
        {
            HeaderTitle = "Compliance Information";
        }

        /// <summary>
        /// Hooking Load before base.OnInit puts Page_Load in place before the page raises Load.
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
            this.HeaderTitle ="Compliance Information";
       
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
