/*
 * Teleport kinds with implicit values 0 and 1, stored on TeleportUniqueBlockchainItemData.
 */
using System;

namespace RaldaVio.Backend.Builder.Enums
{
	[Serializable]
	public enum TeleportType
	{
		Ilo,
		Indiegogo
	}
}
