// Stand-in for the DotNetBar control suite: namespaces that the project only names in using lines.
namespace DevComponents { public sealed class NamespacePlaceholder { } }
namespace DevComponents.Tree { public sealed class NamespacePlaceholder { } }
namespace DevComponents.Editors.IpAddress { public sealed class NamespacePlaceholder { } }
namespace DevComponents.DotNetBar.Schedule { public sealed class NamespacePlaceholder { } }
namespace DevComponents.DotNetBar.Layout { public sealed class NamespacePlaceholder { } }
namespace DevComponents.DotNetBar.Data { public sealed class NamespacePlaceholder { } }
