/*
 * Describes a world shown on the map: its blockchain, raw size value, asset bundle, user count and
 * optional position.
 */
using RaldaVio.Backend.SerializeObject;
using RaldaVio.Backend.Blockchain;
using System;
using RaldaVio.Backend.Bundle.Worlds;
using RaldaVio.Backend.Helpers;

namespace RaldaVio.Backend.Builder.BuildingItems.Blockchain
{
	[Serializable]
	public class WorldMapViewItemDTO
	{
		public int Id { get; set; }
		public int WorldSize { get; set; }
		public BlockchainType BlockchainType { get; set; }
		public int AssetBundleId { get; set; }
		public bool IsPlaced { get; set; }
		public int CountUsersInWorld { get; set; }
		public float? X { get; set; }
		public float? Y { get; set; }
		public float? Z { get; set; }

		/// <summary>
		/// WorldSize is read as the size enum of BlockchainType and mapped by name. For example,
		/// Solana with 250 gives M_FE.
		/// </summary>
		public BaseWorldType GetBaseWorldType()
			=> WorldSizeTypeHelper.ConvertToBase(BlockchainType, WorldSize);

		public Vector3DTO GetVector3()
		{
			// Each unset coordinate stays at zero on its axis.
			var vec = Vector3DTO.Zero;

			if (X.HasValue)
				vec.X = X.Value;
			if (Y.HasValue)
				vec.Y = Y.Value;
			if (Z.HasValue)
				vec.Z = Z.Value;

			return vec;
		}
	}
}
