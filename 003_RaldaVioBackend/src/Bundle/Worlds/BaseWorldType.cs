/*
 * Chain-neutral world sizes. ConvertToBase only finds names that also appear in the per-chain
 * enums.
 */
using System;

namespace RaldaVio.Backend.Bundle.Worlds
{
	[Serializable]
	public enum BaseWorldType
	{
		NONE = 0,

		S = 1,
		S_FE,
		M,
		M_FE,
		XL,
		XL_FE,
	}
}
