using Microsoft.Win32;

namespace RaldaVio.Launcher.Models.StorageData
{
	public static class StorageDataKeyTypeExtensions
	{
		/// <summary>
		/// The registry value name of each key.
		/// </summary>
		public static string ToAlias(this StorageDataKeyType keyType)
		{
			switch (keyType)
			{
				case StorageDataKeyType.ACCEPTED_AGREEMENT:
					return "AcceptedAgreement";
				case StorageDataKeyType.TOKEN:
					return "Token";
				case StorageDataKeyType.RESET_LOCATION_COUNTDOWN:
					return "ResetLocationCountdown";
				case StorageDataKeyType.AUTO_UPDATE_CLIENTS:
					return "AutoUpdateClients";
				case StorageDataKeyType.CLIENTS_PATH:
					return "ClientsPath";
				default:
					return keyType.ToString();
			}
		}

		/// <summary>
		/// Binary for RESET_LOCATION_COUNTDOWN, whose default is a protected blob; String for the
		/// plain values.
		/// </summary>
		public static RegistryValueKind GetRegistryValueKind(this StorageDataKeyType keyType)
		{
			return keyType == StorageDataKeyType.RESET_LOCATION_COUNTDOWN ? RegistryValueKind.Binary : RegistryValueKind.String;
		}
	}
}
