/*
 * Where a user was last: position, parcel id, world bundle id and world name.
 */
using System;

namespace RaldaVio.Backend.SerializeObject
{
	[Serializable]
	public class LastLocationDTO
	{
		public Vector3DTO Position;
		public int ParcelId;
		public int WorldBundleId;
		public string WorldName;
	}
}
