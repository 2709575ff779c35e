/*
 * InitView creates an inspection detail and its log collection, registers both in CompList, loads
 * them by the key passed in, and opens PlanInspectionDetailLog.aspx in a 673 by 536 window.
 */
using System;
using Welririx.Core;
using Welririx.Core.ExceptionManager;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.Business;
using Welririx.CDR.Planning;
namespace Welririx.CDR.Planning
{
	///
	///  <summary>
	///   Applet that displays the log of an inspection detail.
	///	 </summary> 
	///	
	
	public class PlanInspectionDetailLogApplet : Welririx.UI.Web.ChildVisualApplet	
	{
		#region  private Variables
		
		private const string m_DETAIL 	= "Detail";
		private const string m_DETAILLOG 	= "DetailLog";
		#endregion

		#region Private Functions
		#region SetDefaultValues
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			try
			{
				// Applies only the base defaults; an exception goes to an error box and the
				// initial Success is returned.
				result = base.SetDefaultValues();

			}
			catch ( Exception e )
			{
				OpenErrorBox ( e );
			}
			return result;
		}
		#endregion // SetDefaultValues
		#endregion 
		#region Public
		#region InitView
		/// --------------------------------------------------------------------------------------
		/// <summary>
		/// Load the inspection detail and its log, then open the log page
		/// </summary>
		/// <param name="oKey">Inspection detail key</param>
		/// <returns>Result</returns>
		/// --------------------------------------------------------------------------------------
		public Result InitView(object oKey)
		{
			Result result = Result.Success;			
			try
			{
				// A null key throws here, and the catch turns that into an error box and an error
				// Result.
				string  sKey = oKey.ToString();
				
				//New instance of detail and DetailLog
				IInspectionDetail oDetail = ( IInspectionDetail ) NewComponent ( "Welririx.CDR.Planning.InspectionDetail" );							
				IInspectionDetailLogCollection oDetailLog = ( IInspectionDetailLogCollection ) NewComponent ( "Welririx.CDR.Planning.InspectionDetailLogCollection" );							
				if(oDetail != null && oDetailLog != null)
				{
					CompList.Add(oDetail, m_DETAIL);
					CompList.Add(oDetailLog, m_DETAILLOG);
					// An empty key skips loading, so the window opens on components that were
					// never loaded.
					if(sKey.Length > 0 )
					{
						// A non-numeric key makes int.Parse throw, which the catch below handles.
						oDetail.InspectionDetailKey = int.Parse(sKey);
						oDetailLog.InspectionDetail = int.Parse(sKey);
						
						// The detail and the log use the same key, and the log is loaded only
						// after the detail has loaded successfully.
						result = oDetail.LoadByKey();
						if(result.IsSuccess)
						{
							result = oDetailLog.Load();
						}				
                    }
                    

					if (result.IsSuccess)
						OpenWindow(PagePath + "/PlanInspectionDetailLog.aspx", 673, 536);

				}
			}
			catch( Exception e )
			{
				OpenErrorBox ( e );
				// Besides showing the error box, the method returns an UnKnownError Result that
				// carries the exception message and the exception itself.
				result = new Result((long)UserExceptions.UnKnownError, ResultSeverity.Error, e.Message, e);
			}
			return result;	
		}
		#endregion // InitView() 
        #endregion // Public


	}
}
