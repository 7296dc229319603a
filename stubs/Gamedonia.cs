// Stand-in for the Gamedonia backend plugin: the device id and the connection check.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Gamedonia.Backend
{
	public static class OpenUDIDPlugin
	{
		// A stable id of this machine: the SHA-1 of its machine-id, else of its name, as 40 hex digits.
		public static string GetOpenUDID()
		{
			string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
			return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
		}
	}

	public static class GamedoniaBackend
	{
		// Set by the player from --offline: the connection check then answers false.
		public static bool Offline;

		public static void isInternetConnectionAvailable(Action<bool> callback)
		{
			Debug.Log("Gamedonia: internet connection " + (Offline ? "not available" : "available"));
			callback(!Offline);
		}
	}
}
