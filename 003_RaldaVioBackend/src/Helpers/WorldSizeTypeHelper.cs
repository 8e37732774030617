using RaldaVio.Backend.Blockchain;
using RaldaVio.Backend.Bundle.Worlds;
using System;

namespace RaldaVio.Backend.Helpers
{
	public static class WorldSizeTypeHelper
	{
		/// <summary>
		/// Matches EtheriumWorldType.XL_FE, the largest size in megabytes.
		/// </summary>
		public const int WORLD_BUNDLE_MAX_SIZE = 750;

		/// <summary>
		/// Megabytes to bytes, e.g. S (75) gives 78,643,200.
		/// </summary>
		public static long SizeToLength(this EtheriumWorldType size)
			=> (int)size * 1024 * 1024;

		/// <summary>
		/// Returns the smallest tier whose size is at least length; tiers are checked in ascending
		/// order.
		/// </summary>
		public static EtheriumWorldType LengthToSize(long length)
		{
			if (IsRangeContainsValue(EtheriumWorldType.NONE, EtheriumWorldType.S, length))
				return EtheriumWorldType.S;

			if (IsRangeContainsValue(EtheriumWorldType.S, EtheriumWorldType.S_FE, length))
				return EtheriumWorldType.S_FE;

			if (IsRangeContainsValue(EtheriumWorldType.S_FE, EtheriumWorldType.M, length))
				return EtheriumWorldType.M;

			if (IsRangeContainsValue(EtheriumWorldType.M, EtheriumWorldType.M_FE, length))
				return EtheriumWorldType.M_FE;

			if (IsRangeContainsValue(EtheriumWorldType.M_FE, EtheriumWorldType.XL, length))
				return EtheriumWorldType.XL;

			if (IsRangeContainsValue(EtheriumWorldType.XL, EtheriumWorldType.XL_FE, length))
				return EtheriumWorldType.XL_FE;
			
			// Above 750 MB gives MORE_MAX; zero or negative length gives NONE.
			return length > EtheriumWorldType.XL_FE.SizeToLength() ? EtheriumWorldType.MORE_MAX : EtheriumWorldType.NONE;
		}

		/// <summary>
		/// Maps a blockchain size value to the shared tier by enum name, e.g. Solana 250 is "M_FE"
		/// and so M_FE.
		/// </summary>
		public static BaseWorldType ConvertToBase(BlockchainType blockchainType, int worldSize)
		{
			string generalTokenString = string.Empty;
			BaseWorldType result = BaseWorldType.NONE;

			switch (blockchainType)
			{
				case BlockchainType.Ethereum:
					generalTokenString = ((EtheriumWorldType)worldSize).ToString();
					break;
				case BlockchainType.Solana:
					generalTokenString = ((SolanaWorldType)worldSize).ToString();
					break;
				case BlockchainType.FTX:
					generalTokenString = ((FTXWorldType)worldSize).ToString();
					break;
			}

			// Unknown blockchain types leave the string empty and return NONE.
			if (string.IsNullOrEmpty(generalTokenString))
				return result;

			// A value with no name, e.g. 80, becomes "80", which TryParse reads as the number,
			// giving BaseWorldType 80.
			Enum.TryParse(generalTokenString, out result);

			return result;
		}

		/// <summary>
		/// Lower bound exclusive, upper inclusive: exactly 75 MB counts as S.
		/// </summary>
		public static bool IsRangeContainsValue(EtheriumWorldType min, EtheriumWorldType max, long value)
			=> value > min.SizeToLength() && value <= max.SizeToLength();
	}
}
