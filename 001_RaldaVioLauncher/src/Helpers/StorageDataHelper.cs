/*
 * Keeps launcher settings in the current user's registry under the subkey built by
 * GetRegisterPath, with typed properties reading through GetData and writing through Save.
 * Initialisation either creates the subkey filled with defaults or repairs an existing one by
 * removing retired values and rewriting values that are missing or of the wrong kind.
 * CheckRegistry moves data from the older company subkey name to the current one. The CLIENTS_PATH
 * value is skipped whenever SettingsHelper reports that the local path is in use. In that case
 * ClientsFolder resolves to a folder beside the app. A value can be stored as plain text or,
 * through ProtectedDataHelper, as protected bytes.
 */
using Microsoft.Win32;
using RaldaVio.Core.Logger;
using RaldaVio.Launcher.Models.StorageData;
using System;
using System.Linq;
using System.Text;

namespace RaldaVio.Launcher.Helpers
{
	/// <summary>
	/// Keeps launcher settings as values under HKEY_CURRENT_USER\SOFTWARE\RaldaVio, Ltd.\RaldaVio
	/// Launcher, one value per StorageDataKeyType, named by its alias.
	/// </summary>
	public class StorageDataHelper
	{
		public const string PARENT_REGISTRY_KEY = "SOFTWARE";
		/// <summary>
		/// Older company subkey name, which CheckRegistry folds into DORRANIX_REGISTRY_KEY.
		/// </summary>
		public const string OLD_DORRANIX_REGISTRY_KEY = "RaldaVio LTD";
		public const string DORRANIX_REGISTRY_KEY = "RaldaVio, Ltd.";
		public const string LAUNCHER_REGISTRY_KEY = "RaldaVio Launcher";
		public const string LAUNCHER_STEAM_REGISTRY_KEY = "RaldaVio Steam Launcher";

		public const string DEFAULT_CUSTOM_FOLDER_NAME_FOR_CLIENTS = "RaldaVio Clients";
		public const string LOCAL_CLIENTS_FOLDER_NAME = "Clients";

		public static string Token
		{
			get => (string)GetData(StorageDataKeyType.TOKEN);
			set
			{
				Save(StorageDataKeyType.TOKEN, value);
			}
		}

		/// <summary>
		/// True only when a non-empty token is stored, so the default empty string counts as not
		/// remembered.
		/// </summary>
		public static bool IsRememberMe => !string.IsNullOrEmpty(Token);
		public static bool AcceptedAgreements
		{
			get
			{
				// A missing value, a non-string value (the cast throws) or text that bool.Parse
				// rejects, such as "yes", all end as false; a stored "True" gives true.
				object data = GetData(StorageDataKeyType.ACCEPTED_AGREEMENT);
				if (data != null)
				{
					try
					{
						return bool.Parse((string)data);
					}
					catch (Exception ex)
					{
						Debugger.Log("Error convert from [" + (data != null ? data.ToString() : null) + "] to string!!\n" + ex.Message);
					}
				}
				return false;
			}
			set
			{
				// Save writes value.ToString(), that is "True" or "False", which the getter's
				// bool.Parse reads back.
				Save(StorageDataKeyType.ACCEPTED_AGREEMENT, value);
			}
		}
		public static bool AutoUpdateClients
		{
			get
			{
				// Parsed the same way as AcceptedAgreements, so a missing or unreadable value
				// reads false even though the default Initialisation writes is true.
				object data = GetData(StorageDataKeyType.AUTO_UPDATE_CLIENTS);
				if (data != null)
				{
					try
					{
						return bool.Parse((string)data);
					}
					catch (Exception ex)
					{
						Debugger.Log("Error convert from [" + (data != null ? data.ToString() : null) + "] to string!!\n" + ex.Message);
					}
				}
				return false;
			}
			set
			{
				Save(StorageDataKeyType.AUTO_UPDATE_CLIENTS, value);
			}
		}
		public static string ClientsFolder
		{
			get => SettingsHelper.IsUseLocalPathToClients ? GetLocalClientsFolder : (string)GetData(StorageDataKeyType.CLIENTS_PATH);
			set
			{
				// Writes are dropped while the local path is in use, because the getter ignores
				// the stored value then.
				if (SettingsHelper.IsUseLocalPathToClients)
					return;

				Save(StorageDataKeyType.CLIENTS_PATH, value);
			}
		}
		/// <summary>
		/// The folder name is appended with no separator, so a GetPathApp of C:\App\ gives
		/// C:\App\Clients.
		/// </summary>
		public static string GetLocalClientsFolder => App.GetPathApp + LOCAL_CLIENTS_FOLDER_NAME;

		public static string GetRegisterPath => $"{PARENT_REGISTRY_KEY}\\{DORRANIX_REGISTRY_KEY}\\{LAUNCHER_REGISTRY_KEY}";

		public static void Initialisation()
		{
			// A new subkey gets every setting written with its default value and with the kind
			// that GetRegistryValueKind gives.
			if (!IsHaveRegisterKey(GetRegisterPath))
			{
				RegistryKey settingsKey = Registry.CurrentUser.CreateSubKey(GetRegisterPath);
				// Walks the values 0 to MAX-1, which relies on the enum being numbered
				// contiguously from zero with MAX last.
				for (int i = 0; i < (int)StorageDataKeyType.MAX; i++)
				{
					StorageDataKeyType key = (StorageDataKeyType)i;
					if (key == StorageDataKeyType.CLIENTS_PATH && SettingsHelper.IsUseLocalPathToClients)
						continue;

					settingsKey.SetValue(key.ToAlias(), GetDefaultValueForDataKey(key), key.GetRegistryValueKind());
				}
				settingsKey?.Close();
				return;
			}

			var registerSettings = Registry.CurrentUser.OpenSubKey(GetRegisterPath, true);
			var currentKeys = registerSettings.GetValueNames().ToList();

			// A failed delete is only logged, so the repair pass below still runs.
			try
			{
				// Cleanup old keys
				var keysForDelete = new System.Collections.Generic.List<string>();
				keysForDelete.Add("RememberMe");
				keysForDelete.Add("Version");
				keysForDelete.Add("VersionUpdateApp");

				foreach (var key in keysForDelete)
				{
					if(currentKeys.Contains(key))
						registerSettings.DeleteValue(key);
				}
			}
			catch (Exception ex)
			{
				Debugger.Log("Error delete key : " + ex.Message);
			}

			for (int i = 0; i < (int)StorageDataKeyType.MAX; i++)
			{
				StorageDataKeyType key = (StorageDataKeyType)i;
				if (key == StorageDataKeyType.CLIENTS_PATH && SettingsHelper.IsUseLocalPathToClients)
					continue;

				// A missing value gets its default, and a present value of a different kind is
				// overwritten with the default, which drops what it held.
				if (!currentKeys.Contains(key.ToAlias()))
				{
					registerSettings.SetValue(key.ToAlias(), GetDefaultValueForDataKey(key), key.GetRegistryValueKind());
				}
				else if (registerSettings.GetValueKind(key.ToAlias()) != key.GetRegistryValueKind())
				{
					registerSettings.SetValue(key.ToAlias(), GetDefaultValueForDataKey(key), key.GetRegistryValueKind());
				}
			}
			registerSettings?.Close();
		}

		public static void Save(StorageDataKeyType keyType, object data, bool isUseEncrypt = false)
		{
			RegistryKey settingsKey = Registry.CurrentUser.CreateSubKey(GetRegisterPath);
			// Encrypted data is stored as Binary holding protected UTF-8 bytes; GetData with
			// isUseEncrypt set reverses this.
			if (isUseEncrypt)
			{
				byte[] dataForSave = Protect(data.ToString());
				settingsKey.SetValue(keyType.ToAlias(), dataForSave, RegistryValueKind.Binary);
			}
			else
			{
				// Unencrypted data is always written as String, whatever its type.
				settingsKey.SetValue(keyType.ToAlias(), data.ToString(), RegistryValueKind.String);
			}
			settingsKey?.Close();
		}

		public static object GetData(StorageDataKeyType keyType, bool isUseEncrypt = false)
		{
			// Expects the subkey to exist already, as Initialisation or Save creates it.
			var prefs = Registry.CurrentUser.OpenSubKey(GetRegisterPath);
			object data = prefs.GetValue(keyType.ToAlias());
			object returnedData = data;
			if (isUseEncrypt)
			{
				// Casts the stored value to byte[], unprotects it and decodes the result as UTF-8.
				returnedData = Encoding.UTF8.GetString(ProtectedDataHelper.Unprotect((byte[])data));
			}
			prefs?.Close();
			return returnedData;
		}

		private static bool IsHaveRegisterKey(string key)
		{
			RegistryKey theKey = Registry.CurrentUser.OpenSubKey(key);
			bool result = theKey != null;
			theKey?.Close();
			return result;
		}

		private static byte[] Protect(string data)
		{
			return ProtectedDataHelper.Protect(Encoding.UTF8.GetBytes(data));
		}

		private static object GetDefaultValueForDataKey(StorageDataKeyType dataKey)
		{
			switch (dataKey)
			{
				case StorageDataKeyType.ACCEPTED_AGREEMENT:
					return false;
				case StorageDataKeyType.TOKEN:
					return string.Empty;
				case StorageDataKeyType.RESET_LOCATION_COUNTDOWN:
					// This default is already protected bytes rather than a string.
					return Protect(string.Empty);
				case StorageDataKeyType.AUTO_UPDATE_CLIENTS:
					return true;
				case StorageDataKeyType.CLIENTS_PATH:
					return GetLocalClientsFolder;
				// Reached only by MAX, which both loops stop before.
				default:
					return null;
			}
		}

		public static void CheckRegistry()
		{
			bool existDorranixKey = RegistryHelper.IsExistSubKey(Registry.CurrentUser.OpenSubKey(StorageDataHelper.PARENT_REGISTRY_KEY, true), StorageDataHelper.DORRANIX_REGISTRY_KEY);
			bool existOldDorranixKey = RegistryHelper.IsExistSubKey(Registry.CurrentUser.OpenSubKey(StorageDataHelper.PARENT_REGISTRY_KEY, true), StorageDataHelper.OLD_DORRANIX_REGISTRY_KEY);

			// If only the old name exists, RenameSubKey is called to move it to the new name; if
			// both exist, the old one is deleted; otherwise nothing changes.
			if (existOldDorranixKey && !existDorranixKey)
				RegistryHelper.RenameSubKey(Registry.CurrentUser.OpenSubKey(StorageDataHelper.PARENT_REGISTRY_KEY, true), StorageDataHelper.OLD_DORRANIX_REGISTRY_KEY, StorageDataHelper.DORRANIX_REGISTRY_KEY);

			if (existOldDorranixKey && existDorranixKey)
				RegistryHelper.DeleteSubKey(Registry.CurrentUser.OpenSubKey(StorageDataHelper.PARENT_REGISTRY_KEY, true), StorageDataHelper.OLD_DORRANIX_REGISTRY_KEY);
		}
	}
}
