// Stand-in of the Welririx platform (Welririx.Core.*): further platform types the module uses.
using System;
using Welririx.Core;

namespace Welririx.Core
{
	public interface ILog { }
}

namespace Welririx.Core.Business
{
	public interface IComponentCollection { }
	public class AgencyPageExtensionColl { }
	public class BusObjPageCollection { }
}

namespace Welririx.Core.Data.Paging
{
	public class DataSetPager { }
}

namespace Welririx.Core.BatchProcessing
{
	public interface ITaskApplet { }
}
