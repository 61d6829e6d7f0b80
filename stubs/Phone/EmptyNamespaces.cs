// Stand-in for the Windows Phone 7.1 SDK: namespaces that the app imports but takes no type from.
// An empty namespace does not pass between assemblies, so the app's build compiles this file in.
namespace System.Windows.Ink { }
namespace System.Windows.Media.Animation { }
namespace System.Windows.Documents { }
namespace Microsoft.Phone.Tasks { }
namespace Microsoft.Phone.Net.NetworkInformation { }
namespace Microsoft.Phone.Controls.Primitives { }
