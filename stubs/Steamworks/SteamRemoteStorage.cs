// Stand-in for Steamworks.NET's SteamRemoteStorage (Steam Cloud is not on this machine): files live in
// the folder "steam_remote" under UnityEngine.Host.PersistentDataPath.
using System;
using System.IO;

namespace Steamworks
{
	public static class SteamRemoteStorage
	{
		static string PathOf(string pchFile)
		{
			return Path.Combine(UnityEngine.Host.PersistentDataPath, "steam_remote", pchFile);
		}

		public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
		{
			if (cubData < 0 || cubData > pvData.Length)
				return false;
			string path = PathOf(pchFile);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (FileStream stream = File.Create(path))
				stream.Write(pvData, 0, cubData);
			return true;
		}

		// Returns the number of bytes read: the file's size or cubDataToRead, whichever is smaller; 0 when absent.
		public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead)
		{
			string path = PathOf(pchFile);
			if (!File.Exists(path))
				return 0;
			byte[] data = File.ReadAllBytes(path);
			int count = Math.Min(data.Length, Math.Min(cubDataToRead, pvData.Length));
			Array.Copy(data, pvData, count);
			return count;
		}

		public static bool FileExists(string pchFile)
		{
			return File.Exists(PathOf(pchFile));
		}

		public static bool FileDelete(string pchFile)
		{
			string path = PathOf(pchFile);
			if (!File.Exists(path))
				return false;
			File.Delete(path);
			return true;
		}
	}
}
