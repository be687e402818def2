// Stand-in for the native disk-space plug-in that example.cs reads: the sizes of the drive that holds a path, in MB.
using System.IO;

public static class i_disk {
	public const int API_VERSION = 1;

	/// <summary>kind 0: space available to this user, 1: free space, 2: total size.</summary>
	public static int info(string path, int kind) {
		DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path)));
		long bytes = kind == 0 ? drive.AvailableFreeSpace : kind == 1 ? drive.TotalFreeSpace : drive.TotalSize;
		return (int)(bytes / (1024 * 1024));
	}
}
