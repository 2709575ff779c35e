/*
 * Drives a modal popup for adding or updating one code violation on an inspection. Each InitView
 * overload stores a mode ("Add" or "Update") and a violation key in state, registers the
 * inspection and the violation in CompList under fixed IDs, and opens PlanInspCodeViolation.aspx.
 * OnCodeSave later reads both components back by those IDs, so an InitView call must come first.
 * In add mode the saved key is stamped onto the violation and the violation is appended to the
 * inspection's collection; otherwise it is handed back through CloseModalView. PopupClosed copies
 * a key chosen in a nested search popup into a page control.
 */
using System;
using System.Collections.Generic;

using Welririx;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	public class PlanInspCodeViolationGroupApplet : Welririx.UI.Web.ChildVisualApplet
	{
		#region Private Variables
		/// <summary>
		/// CompList IDs under which InitView registers the components and OnCodeSave fetches them,
		/// so both sides must use the same strings.
		/// </summary>
		private const string m_CodeV = "InspectionCodeViolation";
        private const string m_Inspection = "Inspection";
        /// <summary>
        /// State key for the violation key: the caller's key in add mode, the copy's own key in
        /// update mode, and 1 after SetDefaultValues.
        /// </summary>
        private const string DUMMYKEY = "DummyKey";
		#endregion

		#region PageURL
		protected override string PageUrl
		{
			get {return PagePath + @"/PlanInspCodeViolation.aspx";}
		}
		#endregion // PageURL

		#region protected string SessionPopupSource
		/// <summary>
		/// Session key, scoped to this applet instance, whose value names the page control that
		/// PopupClosed fills in.
		/// </summary>
		protected string SessionPopupSource
		{
			get { return VContext.InstanceId + "_SOURCE"; }
		}
		#endregion // protected string SessionPopupSource

		#region OnCloseCondition
		public Result OnCloseCondition()
		{
			Result result = Result.Success;
  
			// The components are dropped from CompList before the popup closes without saving, so
			// they do not linger for the next InitView.
			CompList.Clear();		
			result = CloseModalView(true, false);
			return result;
		}
		#endregion // OnCloseCondition()

		#region InitialLoad()
		protected override Result InitialLoad()
		{
			Result result = Result.Success;				
            
			try 
			{
				result = base.InitialLoad ();                 
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return result;
		}
		#endregion // InitialLoad()

		#region InitView
		public Result InitView(IInspection oInspection,int dViolationKey)
		{
			Result result = Result.Success;	
			try
			{
				//Added For Shifting Properties to Javascript 
				SaveStateValue("CurrentMode","Add");
				// OnCodeSave casts this value back to int, so the add path relies on it being
				// stored as an int.
				SaveStateValue(DUMMYKEY, dViolationKey);
				CompList.Add(oInspection, m_Inspection);
				// A fresh violation component; if creation returns null, nothing is registered
				// under m_CodeV.
				IInspectionCodeViolation oViolation = (IInspectionCodeViolation) ServerApplication.NewComponent("Welririx.CDR.Planning.InspectionCodeViolation", null, CurrentUser);
				if (oViolation != null)
				{
					CompList.Add(oViolation, m_CodeV);
				}
				result = this.OpenModalWindow(PageUrl, 700, 636, "CodeViolation"); 
				
			}
			catch (Exception e)
			{
				OpenErrorBox (e);
			}
			return result;	
		}
		#endregion // InitView()

		#region InitView
		public Result InitView(IInspection oInspection, IInspectionCodeViolation oViolationCopy) 
		{
			Result result = Result.Success;	
			try
			{
				//Added For Shifting Properties to Javascript 
				SaveStateValue("CurrentMode","Update");
				SaveStateValue(DUMMYKEY, oViolationCopy.InspectionCodeViolationKey);
				CompList.Add(oInspection, m_Inspection);
				if (oViolationCopy != null)
				{
                    CompList.Add(oViolationCopy, m_CodeV);					
					
				}			
				result = this.OpenModalWindow(PageUrl, 700, 636, "CodeViolation");
			}
			catch (Exception e)
			{
				OpenErrorBox (e);
			}
			return result;
		}
		#endregion

		#region CleanUpStateSettings()
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("CurrentMode");
			ClearStateValue(SessionPopupSource);
			ClearStateValue(DUMMYKEY);
		}
		#endregion // CleanUpStateSettings()

		#region SetDefaultValues()
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			try
			{
				// Empty mode is treated like update by OnCodeSave, because only the exact string
				// "Add" takes the add branch.
				SaveStateValue("CurrentMode","");
				SaveStateValue(DUMMYKEY, 1);			
				result = base.SetDefaultValues ();
				if(CompList != null)
				{
					CompList.Clear ();
					
				}
			}
			catch ( Exception e )
			{
				OpenErrorBox ( e );
			}
			return result;
		}
		#endregion // SetDefaultValues()
		#region OnCodeSave
		public Result OnCodeSave()
		{
			Result result = Result.Success;
			
			IInspection oInspection = ( IInspection )CompList.GetByID(m_Inspection);
			IInspectionCodeViolation oViolation = (IInspectionCodeViolation)CompList.GetByID(m_CodeV);

            if (oInspection != null && ValidatePageControls())
            {
                string CurrentMode = (string)GetStateValue("CurrentMode");
				// Any other mode, including the empty one from SetDefaultValues, takes the update
				// branch below.
				if(CurrentMode == "Add")
				{

                    // Gives the new violation the key passed to the add-mode InitView before it
                    // joins the inspection's collection.
                    oViolation.InspectionCodeViolationKey = (int)GetStateValue(DUMMYKEY);                                     
					oInspection.InspectionCodeViolations.Add(oViolation);
					if (result.IsSuccess)
					{
						CompList.Clear();
						result = CloseModalView(true, true);
                       
                    }
				}
				else if ( result.IsSuccess )
				{							
					CompList.Clear();
                    result = CloseModalView(oViolation);
                       
				}

            }
			return result;
		}
		#endregion // OnCodeSave
		#region PopupClosed

		public Result PopupClosed(params object[] info)
		{
			// Only a GridState passed as the first argument is handled; any other call returns
			// Success and changes nothing.
			if (info != null && info.Length > 0 && info[0] is GridState) 
			{
				if (VContext.Session[SessionPopupSource] != null) 
				{
					string sPopupSource = (string)VContext.Session[SessionPopupSource];
					// The source entry is removed before it is used, so each stored source is
					// filled at most once, even when no row was selected.
					VContext.Session.Remove(SessionPopupSource);

        
					GridState gsState = info[0] as GridState;

					object selectedKey = gsState.SelectedKey;
                    if(selectedKey != null)
                    {
                    
						return this.SetControlValue(sPopupSource, Converter.CastToString(selectedKey));					
					
					}

				}
				
			}
			return Result.Success;
		}
		#endregion // PopupClosed
	}
}
