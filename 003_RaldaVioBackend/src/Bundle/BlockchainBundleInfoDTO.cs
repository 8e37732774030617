/*
 * Bundle record extended with blockchain avatar id, import avatar id and amount.
 */
using System;

namespace RaldaVio.Backend.Bundle
{
	[Serializable]
	public class BlockchainBundleInfoDTO : BundleInfoDTO
	{
		public int BlockchainAvatarId;
		public int ImportAvatarId;
		public int Amount;
	}
}
