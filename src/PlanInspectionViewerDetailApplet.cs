/*
 * Shows one inspection detail record in an info viewer. InitView loads the record by key,
 * registers it in CompList under m_DETAIL_ID and opens the detail page, and InitialLoad then
 * enables or disables the save buttons according to the user's Update right. Previous and Next
 * navigation remove the record's agency children before the base class moves, then refill the
 * details tab and reset the comments visibility. HasAccess requires two checks to pass: the detail
 * type's access path with the requested right swapped in, and a fixed status path ending in the
 * application's status code. OnSave updates the record and, for "Save&Close", closes the modal
 * view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.ExceptionManager;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
	{
	/// <summary>
	/// Summary description for InspLogDetail.
	/// </summary>
	public class PlanInspectionViewerDetailApplet : Welririx.UI.Web.InfoViewerApplet
		{
		///////////////////////////////////////////////////////////
		#region Private Fields
		///////////////////////////////////////////////////////////
		private const string m_DETAIL_ID = "InspectionDetail";
		/// <summary>
		/// Control IDs; DisableSaveButton sets the same disabled flag on both save buttons.
		/// </summary>
		private const string NavigationBarIdentifier = "nbDetail";
		private const string SaveButtonId = "btnSave";
		private const string SaveCloseButtonId = "btnSaveClose";
		#endregion

		///////////////////////////////////////////////////////////
		#region Protected Methods and Properties
		///////////////////////////////////////////////////////////
		protected string SessionPopupSource
			{
			// The key is built from the instance ID, so removing it affects only this viewer's
			// session entry.
			get { return VContext.InstanceId + "_SOURCE"; }
			}

		protected override Welririx.Core.Result RetrieveStateSettings()
			{
			return base.RetrieveStateSettings();
			}
		protected override void SaveStateSettings(bool final)
			{
			base.SaveStateSettings(final);
			}
		protected override void CleanUpStateSettings()
			{
			base.CleanUpStateSettings();
			if (SessionPopupSource != null)
				{
				VContext.Session.Remove(SessionPopupSource);
				}
			}
        
		private Result DisableSaveButton(bool disable)
			{
			Result res = Result.Success;

			res += Page.AddCommand(new CmdSetInternalButtonDisabled(SaveButtonId, disable));
			res += Page.AddCommand(new CmdSetInternalButtonDisabled(SaveCloseButtonId, disable));

			return res;
			}
		#endregion
		///////////////////////////////////////////////////////////
		#region Event Handlers - Overrides
		///////////////////////////////////////////////////////////
		public override Welririx.Core.Result InitView(object vals)
			{
			Result res = Result.Success;
			// InitInfoViewer runs before the load, even if the load then fails.
			InitInfoViewer(vals, m_DETAIL_ID);
			try
				{
				IInspectionDetail pd = (IInspectionDetail)NewComponent("Welririx.CDR.Planning.InspectionDetail");
				if (pd != null)
					{
					// vals must render as an integer string: 314 gives key 314. Int32.Parse throws
					// on anything else, which is caught below and shown in an error box as an
					// UnKnownError result.
					pd.InspectionDetailKey = Int32.Parse(vals.ToString());
					res = pd.LoadByKey();
					if (res.IsSuccess)
						{
						CompList.Add(pd, m_DETAIL_ID);
						// The window opens only after a successful load and registration, so
						// InitialLoad can find the component under m_DETAIL_ID.
						OpenWindow(this.PagePath+"/PlanInspectionViewerDetail.aspx",685 ,536);
						}
					}
				}
			catch (Exception ex)
				{
				OpenErrorBox(ex);
				res = new Result((long)UserExceptions.UnKnownError, ResultSeverity.Error, ex.Message, ex);
				}
			return res;
			}
		protected override Welririx.Core.Result InitialLoad()
			{
			Result res = Result.Success;
			try
				{
				IInspectionDetail idtl = (IInspectionDetail) CompList.GetByID( m_DETAIL_ID );
				// The save buttons are disabled unless HasAccess grants "Update". An exception
				// here shows an error box, but base.InitialLoad still runs and res is not marked
				// failed.
				res += DisableSaveButton(!HasAccess("Update", idtl));
				}
			catch (Exception ex)
				{
				OpenErrorBox(ex);
				}
			res += base.InitialLoad();
			return res;
			}
		public override Welririx.Core.Result InfoPreviousButtonClicked(object val, bool windowClosed)
			{
			Result res = Result.Success;
			IInspectionDetail pd = (IInspectionDetail)CompList.GetByID(m_DETAIL_ID);
			if (pd != null)
				{
				if (val != null && val.ToString().Length > 0)
					{
					// A non-empty val means there is a record to move to, and the current record's
					// agency children are removed before the base navigation.
					res += pd.RemoveAgencyChildren();
					}
                
				// The source ID stays in session only while the base navigation runs; the entry is
				// removed at the end whatever the outcome.
				VContext.Session[SessionPopupSource] = VContext.SourceID;
                
				res += base.InfoPreviousButtonClicked(val, windowClosed);
				if (val != null && val.ToString().Length > 0)
					{
					if (res.IsSuccess)
						{
					    
						// After a successful move, the details tab, the comments visibility and
						// the save buttons are all re-evaluated for the record now shown.
						Rule_swpDetails();
						OnSelectComments();
						res += DisableSaveButton(!HasAccess("Update", pd));
						}
					}
				}
			if (SessionPopupSource != null)
				{
				VContext.Session.Remove(SessionPopupSource);
				}
			return res;
			}
		public override Welririx.Core.Result InfoNextButtonClicked(object val, bool windowClosed)
			{
			Result res = Result.Success;
			IInspectionDetail pd = (IInspectionDetail)CompList.GetByID(m_DETAIL_ID);
			if (pd != null)
				{
				if (val != null && val.ToString().Length > 0)
					{
					res += pd.RemoveAgencyChildren();
					}
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				// Same sequence as InfoPreviousButtonClicked, moving in the other direction.
				res += base.InfoNextButtonClicked(val, windowClosed);
				if (val != null && val.ToString().Length > 0)
					{
					if (res.IsSuccess)
						{
                        
						Rule_swpDetails();
						OnSelectComments();
						res += DisableSaveButton(!HasAccess("Update", pd));
						}
					}
				}
                

			if (SessionPopupSource != null)
				{
				VContext.Session.Remove(SessionPopupSource);
				}
			return res;
			}

		public bool HasAccess(string accessRight, IInspectionDetail dtl)
			{
			bool hasAccess = false;
			IList<string> accessPath;

			IList<string> statusAccessPath = new List<string>();
			statusAccessPath.Add("CDR");
			statusAccessPath.Add("Planning");
			statusAccessPath.Add("Status Codes");
			statusAccessPath.Add("Inspection");
			statusAccessPath.Add("Inspection Detail");
			statusAccessPath.Add(accessRight);
			statusAccessPath.Add("Status");
			statusAccessPath.Add(dtl.Inspection.PlanningApplication.PlanApplicationStatus.Code);


			// The access path comes from the detail type's access item, and its last element is
			// replaced with accessRight. For accessRight "Update", [..., "View"] becomes [...,
			// "Update"]. If the path can't be read, a message box is shown and false is returned.
			Result resPath = this.CurrentUser.GetAccessPath(dtl.InspectionDetailType.AccessItem.AccessId, out accessPath);
			if (resPath.IsSuccess)
				{

				accessPath.RemoveAt(accessPath.Count - 1);
				accessPath.Add(accessRight);

				if (this.CurrentUser.HasAccess(accessPath) && this.CurrentUser.HasAccess(statusAccessPath))
					{
					hasAccess = true;
					}
				}
			else
				{
				OpenMessageBox("There was a problem getting the access id from the inspection detail type. "+resPath.Description);
				}
			return hasAccess;
			}
		public Result Rule_swpDetails()
			{
			Result res = Result.Success;

			// Fill Registered tab with info
			string sTabPage = "tbDetail";

			res += FillTab(GetDecoratedName("tpViewerDetail"), sTabPage, this.PagePath + "/PlanInspectionViewerDetailsTab.ascx");

            
			if (res.IsSuccess)
				{
				IInspectionDetail idtl = (IInspectionDetail)this.CompList.GetByID(m_DETAIL_ID);

				// Page extensions are added only when the detail type names a class and the user
				// has the "View" right.
				if (idtl.InspectionDetailType.ClassName.Length > 0)
					{
					AgencyPageExtensionColl pageColl;


					ArrayList paras = new ArrayList();
					paras.Add(idtl.InspectionDetailType.ClassName);
	                
					if (HasAccess("View", idtl))
						{
						res = ServerApplication.GetPageExtensionCollection(paras, out pageColl);
						if (pageColl != null)
							{
						    
							Object userControlContainer = FindControl("UserControlUcc");
							if (userControlContainer != null)
								{
                    
								UserControlContainer tbDetail_ucc = userControlContainer as UserControlContainer;
								// The container is given this instance's ID and moniker before the
								// extensions are added into it.
								tbDetail_ucc.AppletId = this.VContext.InstanceId;
								tbDetail_ucc.AppletMoniker = "Welririx.CDR.Planning.PlanInspectionViewerDetailApplet";
								res += ServerControlUtils.AddPageExtensionCollection(pageColl, "PlanInspectionViewerDetail.aspx", (Control)userControlContainer);
								}
							}
                        
						}
					}
				}
			return res;
			}

		public Result Rule_swpComments()
			{
			Result res = Result.Success;
			// Fill Registered tab with info
			string sTabPage = "tbComment";
			
			res += FillTab(GetDecoratedName("tpViewerDetail"), sTabPage, this.PagePath + "/PlanInspectionViewerDetailCommentsTab.ascx");
			return res;
			}

		public Result OnSelectComments()
			{
			Result res = Result.Success;
			IInspectionDetail pDetail = (IInspectionDetail)this.CompList.GetByID(m_DETAIL_ID);
			HTMLComments htmlEntityComment = FindControl("hcComments") as HTMLComments;

			if (htmlEntityComment != null)
				{
				// The comments control is made visible only when the user has "View". If the
				// control isn't found, its decorated name gets a "visible" attribute instead. If
				// there is no decorated name, the comments tab is filled and this method calls
				// itself again.
				htmlEntityComment.Visible = this.HasAccess("View", pDetail);
				}
			else
				{
				string sDecoratedName = GetDecoratedName("hcComments");
				if (sDecoratedName != null)
					{
					res += SetControlAttribute(sDecoratedName, "visible", this.HasAccess("View", pDetail));
					}
				else
					{
					Rule_swpComments();
					OnSelectComments();
					}
				}
			return res;
			}
		#endregion
		///////////////////////////////////////////////////////////
		#region Event Handlers - Main Page Events
		///////////////////////////////////////////////////////////

		public Result OnClickSaveAndClose()
			{
			Result res = Result.Success;
			res += OnSave("Save&Close");
			return res;
			}
		public Result OnSave(params object[] objValues)
			{
			Result res = Result.Success;
			if (ValidatePageControls())
				{
				IInspectionDetail pDetail = (IInspectionDetail)this.CompList.GetByID(m_DETAIL_ID);
				if (pDetail != null)
					{
					string strArg = NullDefault.StringDefault;

					// Only the first argument is read. OnClickSaveAndClose passes "Save&Close",
					// which closes the view after a successful save.
					if (objValues != null && objValues.Length > 0)
						{
						strArg = Converter.CastToString(objValues[0]);
						}
					// Update and then DefaultSaveRule each replace res, so a failure stops the
					// chain and leads to the "Save Failed" message.
					res = pDetail.Update();
					if (res.IsSuccess)
						{
						res = this.DefaultSaveRule();
						}
					if (res.IsSuccess)
						{
						if (strArg.Equals("Save&Close"))
							{
							res += this.CloseModalView();
							}
						}
					}
				if (!res.IsSuccess)
					{
					this.OpenMessageBox("Save Failed");
					}
				}
			return res;
			}
		#endregion
		///////////////////////////////////////////////////////////
		}
	}
