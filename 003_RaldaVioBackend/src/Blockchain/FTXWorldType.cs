/*
 * FTX world size tiers. ConvertToBase matches their names against BaseWorldType.
 */
using System;

namespace RaldaVio.Backend.Blockchain
{
	[Serializable]
	public enum FTXWorldType
	{
		NONE	= 0,
		MORE_MAX = 1,
		S_FE = 100,
		M_FE = 250,
		XL_FE = 600
	}
}
