// Stand-in of the CDR common business components' interfaces (Welririx.CDR): template setup, formulas,
// attachments, shared by every CDR product family.
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR
{
	// Settings of a product family (keyed by CDRProductFamily)
	public interface ITemplateSetup : IComponent
	{
		CDRProductFamily CDRProductFamily { get; set; }
		ApplicationSiteOption PropertyOption { get; set; }
		bool ShowAsset { get; set; }
	}

	// A formula (schedule condition, add-on condition) run through ServerApplication.InvokeSpecificEvent
	public interface IFormula : IComponent
	{
		int HandlerKey { get; set; }
	}

	public interface IAttachmentCollection : IComponent
	{
	}
}
