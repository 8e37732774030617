/*
 * Blockchain of a world. It picks which size enum WorldSizeTypeHelper.ConvertToBase reads.
 */
using System;

namespace RaldaVio.Backend.Blockchain
{
	[Serializable]
	public enum BlockchainType
	{
		Ethereum = 0,
		Solana = 1,
		FTX = 2
	}
}
