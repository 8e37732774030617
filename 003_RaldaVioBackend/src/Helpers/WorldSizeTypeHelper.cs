/*
 * Maps world sizes between megabyte tiers, byte lengths and the chain-neutral BaseWorldType.
 * SizeToLength turns a tier into bytes. LengthToSize uses IsRangeContainsValue to find the
 * smallest Ethereum tier a byte length fits under. ConvertToBase reads a raw size as the chain's
 * enum and maps it by name.
 */
using RaldaVio.Backend.Blockchain;
using RaldaVio.Backend.Bundle.Worlds;
using System;

namespace RaldaVio.Backend.Helpers
{
	public static class WorldSizeTypeHelper
	{
		/// <summary>
		/// The largest size in megabytes.
		/// </summary>
		public const int WORLD_BUNDLE_MAX_SIZE = (int)EthereumWorldType.XL_FE;

		/// <summary>
		/// Multiplies megabytes by 1024 twice. The int product still fits, since the largest tier,
		/// 750, gives 786432000.
		/// </summary>
		public static long SizeToLength(this EthereumWorldType size)
			=> (int)size * 1024 * 1024;

		public static EthereumWorldType LengthToSize(long length)
		{
			// Tiers are tested in ascending order, and each range excludes its lower bound but
			// includes its upper one. For example, exactly 75 MB is S, and one byte more is S_FE.
			if (IsRangeContainsValue(EthereumWorldType.NONE, EthereumWorldType.S, length))
				return EthereumWorldType.S;

			if (IsRangeContainsValue(EthereumWorldType.S, EthereumWorldType.S_FE, length))
				return EthereumWorldType.S_FE;

			if (IsRangeContainsValue(EthereumWorldType.S_FE, EthereumWorldType.M, length))
				return EthereumWorldType.M;

			if (IsRangeContainsValue(EthereumWorldType.M, EthereumWorldType.M_FE, length))
				return EthereumWorldType.M_FE;

			if (IsRangeContainsValue(EthereumWorldType.M_FE, EthereumWorldType.XL, length))
				return EthereumWorldType.XL;

			if (IsRangeContainsValue(EthereumWorldType.XL, EthereumWorldType.XL_FE, length))
				return EthereumWorldType.XL_FE;
			
			// Lengths above the XL_FE limit give MORE_MAX. Zero or negative lengths match no range
			// and give NONE.
			return length > EthereumWorldType.XL_FE.SizeToLength() ? EthereumWorldType.MORE_MAX : EthereumWorldType.NONE;
		}

		public static BaseWorldType ConvertToBase(BlockchainType blockchainType, int worldSize)
		{
			string generalTokenString = string.Empty;
			BaseWorldType result = BaseWorldType.NONE;

			switch (blockchainType)
			{
				case BlockchainType.Ethereum:
					// The cast does not check whether the value is defined, so an undefined size
					// prints as digits.
					generalTokenString = ((EthereumWorldType)worldSize).ToString();
					break;
				case BlockchainType.Solana:
					generalTokenString = ((SolanaWorldType)worldSize).ToString();
					break;
				case BlockchainType.FTX:
					generalTokenString = ((FTXWorldType)worldSize).ToString();
					break;
			}

			// A BlockchainType without a case leaves the string empty and returns NONE.
			if (string.IsNullOrEmpty(generalTokenString))
				return result;

			// A name with no BaseWorldType match, such as MORE_MAX, makes TryParse fail and leaves
			// result at NONE. A digit string parses as that number.
			Enum.TryParse(generalTokenString, out result);

			return result;
		}

		public static bool IsRangeContainsValue(EthereumWorldType min, EthereumWorldType max, long value)
			=> value > min.SizeToLength() && value <= max.SizeToLength();
	}
}
