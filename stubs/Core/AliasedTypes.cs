// Stand-in of the Welririx platform and of the maker's other products: types the module names only
// in using aliases (using X = ...;) and never uses, so that those directives resolve.
namespace Welririx.Core { public class ListItem { } }
namespace Welririx.Core.Search { public class Qualifier { } }
namespace Welririx.Core.Define { public enum ParticipantTypes { } }
namespace Welririx.Person.Staff { public class Employee { } }
namespace Welririx { public class QueryEvaluator { } }
namespace Welririx.Common.Information { public class CodeTableInformation { } }
