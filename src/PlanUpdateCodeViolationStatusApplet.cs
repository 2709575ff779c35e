/*
 * Child applet that opens the code-violation status page as an 800 by 600 window and hands the
 * entered status back when the user saves. SetDefaultValues creates an inspection code violation
 * component and registers it in CompList under a fixed key. OnClickSaveUpdateStatus later fetches
 * the component by that same key and passes its status code, status time and comments to
 * CloseView.
 */
#region Using directives

using System;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.CDR;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;


#endregion

namespace Welririx.CDR.Planning
{
    public class PlanUpdateCodeViolationStatusApplet : ChildVisualApplet
    {

		#region Protected Properties
		/// <summary>
		/// The session key is built from the instance ID, so each applet instance has its own
		/// popup-source entry, which CleanUpStateSettings removes.
		/// </summary>
		protected string					SessionPopupSource { get { return this.VContext.InstanceId + "_SOURCE"; }}
		#endregion

        #region Private Members
        private const string				m_UPDATEStatusPage = "/UpdatePlanCodeViolationStatus.aspx";
        private const int					m_PageWidth = 800;
        private const int					m_PageHeight = 600;
        /// <summary>
        /// SetDefaultValues and OnClickSaveUpdateStatus must both use this key, or the save finds
        /// no component.
        /// </summary>
        private const string				m_InspCodeV = "InspectionCodeViolation";

		#endregion

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();					// clean up the base applet states
			VContext.Session.Remove(SessionPopupSource);
		}

		protected override Result InitialLoad()
		{
			Result retVal = Result.Success;

			retVal += base.InitialLoad();

			return retVal;
		}


		public override Welririx.Core.Result InitView()
		{
			Result retVal = Result.Success;

			try
			{
				// The window URL is PagePath followed by the page name. If an exception occurs, an
				// error box is shown and Success is still returned.
				retVal = OpenWindow(PagePath + m_UPDATEStatusPage, m_PageWidth, m_PageHeight);
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return retVal;
		}

		protected override Result SetDefaultValues()
		{
			Result retVal = Result.Success;
			retVal += base.SetDefaultValues();

			if (retVal.IsSuccess)
			{
				// The component is registered only when the base defaults succeed and creation
				// returns the expected interface.
				IInspectionCodeViolation inspCodeViol = ServerApplication.NewComponent("Welririx.CDR.Planning.InspectionCodeViolation", null, CurrentUser) as IInspectionCodeViolation;
				if (inspCodeViol != null)
				{
					CompList.Add(inspCodeViol, m_InspCodeV);
				}
			}
 
			return retVal;
		}

		#region PlanUpdateCodeViolationStatusApplet public methods

		/// <summary>
		/// Save Update Status Page.
		/// </summary>
		/// <returns></returns>
		public Result OnClickSaveUpdateStatus()
		{
			Result retVal = Result.Success;
		
			// If validation fails or no component is registered, Success is returned and the view
			// stays open.
			if (ValidatePageControls())
			{
				IInspectionCodeViolation inspCodeViol = CompList.GetByID(m_InspCodeV) as IInspectionCodeViolation;
				if (inspCodeViol != null)
				{
					retVal += CloseView(inspCodeViol.ViolationStatus.Code, inspCodeViol.StatusDateTime, inspCodeViol.Comments);
				}
			}   
		
			return retVal;
		}
		#endregion
    }
}
