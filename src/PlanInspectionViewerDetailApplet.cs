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
		private const string NavigationBarIdentifier = "nbDetail";
		private const string SaveButtonSessionIdentifier = "btnSave";
		private const string SaveCloseButtonSessionIdentifier = "btnSaveClose";
		#endregion

		///////////////////////////////////////////////////////////
		#region Protected Methods and Properties
		///////////////////////////////////////////////////////////
		protected string SessionPopupSource
			{
			get { return VContext.InstanceId + "_SOURCE"; }
			}

		protected override Welririx.Core.Result RetrieveStateSettings()
			{
			Result res = base.RetrieveStateSettings();
			return res;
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

			res += Page.AddCommand(new CmdSetInternalButtonDisabled(SaveButtonSessionIdentifier, disable));
			res += Page.AddCommand(new CmdSetInternalButtonDisabled(SaveCloseButtonSessionIdentifier, disable));

			return res;
			}
		#endregion
		///////////////////////////////////////////////////////////
		#region Event Handlers - Overrides
		///////////////////////////////////////////////////////////
		public override Welririx.Core.Result InitView(object vals)
			{
			Result res = Result.Success;
			InitInfoViewer(vals, m_DETAIL_ID);
			try
				{
				IInspectionDetail pd = (IInspectionDetail)NewComponent("Welririx.CDR.Planning.InspectionDetail");
				if (pd != null)
					{
					pd.InspectionDetailKey = Int32.Parse(vals.ToString());
					res = pd.LoadByKey();
					if (res.IsSuccess)
						{
						CompList.Add(pd, m_DETAIL_ID);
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
					res += pd.RemoveAgencyChildren();
					}
                
				VContext.Session[SessionPopupSource] = VContext.SourceID;
                
				res += base.InfoPreviousButtonClicked(val, windowClosed);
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

		public bool HasAccess(string UpdateView, IInspectionDetail dtl)
			{
			bool z = false;
			IList<string> accessPath;

			IList<string> accessPath2 = new List<string>();
			accessPath2.Add("CDR");
			accessPath2.Add("Planning");
			accessPath2.Add("Status Codes");
			accessPath2.Add("Inspection");
			accessPath2.Add("Inspection Detail");
			accessPath2.Add(UpdateView);
			accessPath2.Add("Status");
			accessPath2.Add(dtl.Inspection.PlanningApplication.PlanApplicationStatus.Code);


			Result resPath = this.CurrentUser.GetAccessPath(dtl.InspectionDetailType.AccessItem.AccessId, out accessPath);
			if (resPath.IsSuccess)
				{

				int numRemove = accessPath.Count - 1;
				accessPath.RemoveAt(numRemove);
				accessPath.Add(UpdateView);

				if (this.CurrentUser.HasAccess(accessPath) && this.CurrentUser.HasAccess(accessPath2))
					{
					z = true;
					}
				}
			else
				{
				OpenMessageBox("There was a problem getting the access id from the inspection detail type. "+resPath.Description);
				}
			return z;
			}
		public Result Rule_swpDetails()
			{
			Result res = Result.Success;

			// Fill Registered tab with info
			string sDecoratedName = "tbDetail";

			res += FillTab(GetDecoratedName("tpViewerDetail"), sDecoratedName, this.PagePath + "/PlanInspectionViewerDetailsTab.ascx");

            
			if (res.IsSuccess)
				{
				IInspectionDetail idtl = (IInspectionDetail)this.CompList.GetByID(m_DETAIL_ID);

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
						    
							Object resultTab = FindControl("UserControlUcc");
							if (resultTab != null)
								{
                    
								UserControlContainer tbDetail_ucc = resultTab as UserControlContainer;
								tbDetail_ucc.AppletId = this.VContext.InstanceId;
								tbDetail_ucc.AppletMoniker = "Welririx.CDR.Planning.PlanInspectionViewerDetailApplet";
								res += ServerControlUtils.AddPageExtensionCollection(pageColl, "PlanInspectionViewerDetail.aspx", (Control)resultTab);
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
			string sDecoratedName = "tbComment";
			
			res += FillTab(GetDecoratedName("tpViewerDetail"), sDecoratedName, this.PagePath + "/PlanInspectionViewerDetailCommentsTab.ascx");
			return res;
			}

		public Result OnSelectComments()
			{
			Result res = Result.Success;
			IInspectionDetail pDetail = (IInspectionDetail)this.CompList.GetByID(m_DETAIL_ID);
			object nnn = FindControl("hcComments");
			HTMLComments htmlEntityComment = nnn as HTMLComments;

			if (htmlEntityComment != null)
				{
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

					if (objValues != null && objValues.Length > 0)
						{
						strArg = Converter.CastToString(objValues[0]);
						}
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
