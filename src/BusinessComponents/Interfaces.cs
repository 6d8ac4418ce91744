using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.BusinessLicense
{
	public interface ILicenseApplication 
	{
	}

	public interface IEndorsement 
	{
	}

	public interface ILicenseContact 
	{
	}

	public interface IAssociatedProperty 
	{
	}

	public interface IParentChildRelationship 
	{
	}

	public interface ICondition 
	{
	}

	public interface ILicenseDetailCollection 
	{
	}

	public interface IAssociatedPropertyCollection 
	{
	}

	public interface IPeriodicInspectionSchedule 
	{
	}

	public interface IEndorsementCollection 
	{
	}

	public interface IConditionCollection 
	{
	}

	public interface ISupervisorApproval 
	{
	}

	public interface ILicenseDetail 
	{
	}

	public interface ILicenseContactCollection 
	{
	}

	public interface ILicenseCategory 
	{
	}

	public enum ProcessLicenseNextStateFilterBy 
	{
	}

}
