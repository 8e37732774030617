/*
 * Holds one blockchain-owned building item: metadata, owner wallet, optional parcel, placement
 * flag and an optional position.
 */
using RaldaVio.Backend.SerializeObject;
using System;

namespace RaldaVio.Backend.Builder.BuildingItems.Blockchain
{
	[Serializable]
	public class UniqueBlockchainItemData
	{
		public int Id { get; set; }

		public string OpenseaId { get; set; }
		public string OwnerWallet { get; set; }
		public int? ParcelId { get; set; }

		public string Image { get; set; }
		public string Description { get; set; }
		public string Name { get; set; }
		public string External_url { get; set; }
		public bool IsPlaced { get; set; }
		public float? X { get; set; }
		public float? Y { get; set; }
		public float? Z { get; set; }

		public Vector3DTO GetVector3()
		{
			// Starts from Vector3DTO.Zero and copies only the coordinates that are set. For
			// example, X=2 with Y and Z null gives (2, 0, 0).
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
