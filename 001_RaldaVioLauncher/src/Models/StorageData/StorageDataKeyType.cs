/*
 * Keys of the stored settings, numbered from zero; MAX ends the list and bounds the loops over it.
 */
using System;

namespace RaldaVio.Launcher.Models.StorageData
{
	[Serializable]
	public enum StorageDataKeyType
	{
		ACCEPTED_AGREEMENT,
		TOKEN,
		RESET_LOCATION_COUNTDOWN,
		AUTO_UPDATE_CLIENTS,
		CLIENTS_PATH,
		MAX
	}
}
