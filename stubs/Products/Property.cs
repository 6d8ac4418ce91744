// Stand-in of Welririx Property (the maker's address, parcel and property product): the components
// and controls the module uses.
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Property
{
	public class AddressControl : System.Web.UI.WebControls.WebControl { }
}
