// Stand-in of the CDR Planning business components' interfaces (Welririx.CDR.Planning).
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	public interface IInspection : IComponent
	{
	}

	public interface IInspectionResult : IComponent
	{
	}

	public interface IInspectionCodeViolation : IComponent
	{
	}

	public interface IInspectionCodeViolationCollection : IComponent
	{
	}

	public interface IInspectionCollection : IComponent
	{
	}

	public interface IInspectionDetail : IComponent
	{
	}

	public interface IInspectionDetailType : IComponent
	{
	}

	public interface IPlanningApplication : IComponent
	{
	}
}

namespace Welririx.CDR
{
	public static class CDRUtils
	{
	}
}
