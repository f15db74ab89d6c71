// Stand-in for the CodeStage.AntiCheat.Common and CodeStage.AntiCheat.Storage namespaces (anti-cheat
// plug-in): some files name them in a using directive and use nothing from them, so each only needs to exist.
namespace CodeStage.AntiCheat.Common
{
	internal static class NamespaceMarker
	{
	}
}

namespace CodeStage.AntiCheat.Storage
{
	internal static class NamespaceMarker
	{
	}
}
