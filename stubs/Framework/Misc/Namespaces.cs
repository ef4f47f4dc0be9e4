// Stands in for the author's UIEventType, Network, AI and EventImp namespaces: the game imports them and uses nothing from them.
namespace UIEventType { internal static class NamespaceAnchor { } }
namespace Network { internal static class NamespaceAnchor { } }
namespace AI { internal static class NamespaceAnchor { } }
namespace EventImp { internal static class NamespaceAnchor { } }
