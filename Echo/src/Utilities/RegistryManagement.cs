using Microsoft.Win32;

namespace Echo.Utilities
{
	/// <summary>
	/// Manages the welrolorBaseKey application registry keys for the EMD system
	/// </summary>
	public class RegistryManagement
	{
		private const string WELROLOR_BASE_KEY = @"SOFTWARE\Zenrolio Digital Systems\Welrolor";
		/// <summary>
		/// Opened once with write access and shared by every member. If the path is missing this is
		/// null, and every member throws.
		/// </summary>
		private static readonly RegistryKey _welrolorBaseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default).OpenSubKey(WELROLOR_BASE_KEY, true);

		private const string UPDATE_KEY = "Update";
		private const string STARTUP_KEY = "Startup";

		/// <summary>
		/// Checks for the presence of the welrolorBaseKey registry key used for communication between 
		/// EmdStateMigrationManager and EchoOled and for the OLED to monitor
		/// </summary>
		public static bool StartupExists => _welrolorBaseKey.OpenSubKey(STARTUP_KEY) != null;

		/// <summary>
		/// Permanatley destroys the welrolorBaseKey registry key
		/// </summary>
		public static void DeleteStartupKey()
		{
			// false means an already missing key is not an error, so repeated deletes are
			// harmless.
			_welrolorBaseKey.DeleteSubKey(STARTUP_KEY, false);
		}

		/// <summary>
		/// Gets or creates the welrolorBaseKey registry key with the given parameters
		/// </summary>
		/// <param name="create">Whether to create the key if it doesn't exist</param>
		public static RegistryKey GetStartupKey(bool create)
		{
			var key = _welrolorBaseKey.OpenSubKey(STARTUP_KEY, true);

			if (key == null & create)
			{
				// Created only when asked; with create false a missing key gives null, which
				// callers must handle.
				key = _welrolorBaseKey.CreateSubKey(STARTUP_KEY);
			}

			return key;
		}

		/// <summary>
		/// Write the message to the welrolorBaseKey registry key
		/// </summary>
		/// <param name="message">message to write</param>
		public static void WriteStartupMessage(string message)
		{
			if (StartupExists)
			{
				// A fresh writable handle is opened for each write because _welrolorBaseKey itself
				// does not hold the subkey.
				_welrolorBaseKey.OpenSubKey(STARTUP_KEY, true).SetValue("Message", message);
			}
		}

		/// <summary>
		/// Gets or creates the update registry key
		/// </summary>
		/// <param name="version">Version written when the key is created</param>
		public static RegistryKey GetUpdateKey(int version)
		{
			var key = _welrolorBaseKey.OpenSubKey(UPDATE_KEY, true);
			if (key == null)
			{ 
				key = _welrolorBaseKey.CreateSubKey(UPDATE_KEY);
				// Version is written only when the key is first created; an existing key keeps its
				// stored version whatever is passed.
				key.SetValue("Version", version);
			}
			return key;
		}
	}
}
