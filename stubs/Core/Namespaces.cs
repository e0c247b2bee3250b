// Stand-in for the Welririx framework (not available here): namespaces the first-commit files import but use no
// type from. A namespace of a referenced assembly exists only if it holds a type, hence one empty marker each.
namespace Welririx.Core.Client { internal static class ClientNamespace { } }
namespace Welririx.Core.Report { internal static class ReportNamespace { } }
namespace Welririx.Core.Security { internal static class SecurityNamespace { } }
namespace Welririx.Core.Search { internal static class CoreSearchNamespace { } }
namespace Welririx.Core.TypedParameters { internal static class TypedParametersNamespace { } }
namespace Welririx.Core.Config { internal static class ConfigNamespace { } }
namespace Welririx.Core.Exceptions { internal static class ExceptionsNamespace { } }
namespace Welririx.Data { internal static class DataNamespace { } }
namespace Welririx.Prefs { internal static class PrefsNamespace { } }
namespace Welririx.VBUtils { internal static class VBUtilsNamespace { } }
