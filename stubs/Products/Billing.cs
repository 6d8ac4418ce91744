// Stand-in of Welririx Billing (the maker's billing product): the components the module uses.
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Billing
{
	/// <summary>A billing account.</summary>
	public interface IAccount : IComponent
	{
		string Number { get; set; }
	}
}
