/*
 * Blockchain item record that also carries a TeleportType value.
 */
using RaldaVio.Backend.Builder.Enums;
using System;

namespace RaldaVio.Backend.Builder.BuildingItems.Blockchain
{
	[Serializable]
	public class TeleportUniqueBlockchainItemData : UniqueBlockchainItemData
	{
		public TeleportType TeleportType { get; set; } 
	}
}
