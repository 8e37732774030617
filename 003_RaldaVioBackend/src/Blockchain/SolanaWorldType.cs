/*
 * Solana world size tiers. ConvertToBase maps their names onto BaseWorldType.
 */
using System;

namespace RaldaVio.Backend.Blockchain
{
	[Serializable]
	public enum SolanaWorldType
	{
		NONE	= 0,
		MORE_MAX = 1,
		S = 75,
		S_FE = 100,
		M = 200,
		M_FE = 250,
		XL = 500,
		XL_FE = 600
	}
}
