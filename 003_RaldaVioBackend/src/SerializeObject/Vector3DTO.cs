using System;

namespace RaldaVio.Backend.SerializeObject
{
	/// <summary>
	/// A position in the game world.
	/// </summary>
	[Serializable]
	public class Vector3DTO
	{
		public float X { get; set; }
		public float Y { get; set; }
		public float Z { get; set; }

		/// <summary>
		/// A new instance each time: callers change it.
		/// </summary>
		public static Vector3DTO Zero => new Vector3DTO();

		public Vector3DTO()
		{
		}

		public Vector3DTO(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public float GetX() => X;
		public float GetY() => Y;
		public float GetZ() => Z;

		public override string ToString() => $"({X}, {Y}, {Z})";
	}
}
