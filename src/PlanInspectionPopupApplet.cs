/*
 * A search applet that opens PlanInspectionPopup.ascx. The parameterless InitView also sets a
 * default title, while InitView(bool) lets the caller choose modality.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Search;


namespace Welririx.CDR.Planning
{
    public class PlanInspectionPopupApplet : SearchApplet
    {

        public PlanInspectionPopupApplet()
            : base()
        {
        }

        public override Result InitView()
        {
            DefaultTitle = "Planning Inspection Popup Form";
            return InitView(true, this.PagePath + "/PlanInspectionPopup.ascx");

        }

        public Result InitView(bool modal)
        {
            // Unlike the parameterless overload, this one leaves DefaultTitle unchanged.
            return InitView(modal, true, this.PagePath + "/PlanInspectionPopup.ascx");
        }

    }


}
