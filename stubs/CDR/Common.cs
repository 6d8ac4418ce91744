// Stand-in of Welririx CDR (the maker's common CDR product): the common application interfaces and
// the enumerations CDR modules share.
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR
{
	public interface ILocationBasedStartProcess { }
	public interface IApplication { }
	public interface ICommonApplication { }
	public interface ICommonApplicant { }
	public enum CDRConstraintsEnum { }
	public enum CDRConstraintControlEnum { }
	public enum ApplicationSiteOption { }
	public class RelatedApplications { }
}
