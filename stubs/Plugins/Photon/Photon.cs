// Stand-in for the Photon networking client: the files name its namespace and use nothing from it.
namespace ExitGames.Client.Photon {
	internal static class NamespaceMarker {
	}
}
