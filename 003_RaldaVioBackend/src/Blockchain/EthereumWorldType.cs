/*
 * World size tiers whose values are megabytes, as WorldSizeTypeHelper.SizeToLength uses them.
 */
using System;

namespace RaldaVio.Backend.Blockchain
{
	[Serializable]
	public enum EthereumWorldType
	{
		NONE	= 0,
		MORE_MAX = 1,
		S = 75,
		S_FE = 125,
		M = 200,
		M_FE = 300,
		XL = 500,
		XL_FE = 750
	}
}
