using System;

namespace RaldaVio.Backend.Bundle.Worlds
{
	/// <summary>
	/// Use for show some description about world
	/// </summary>

	[Serializable]
	public class WorldMapDescriptionViewDTO
	{
		/// <summary>
		/// Version is a string here, unlike the int in BundleInfoDTO.
		/// </summary>
		public string Name { get; set; }
		public string Description { get; set; }
		public string PreviewContent { get; set; }
		public string FileLink { get; set; }
		public string Data { get; set; }
		public string Version { get; set; }
	}
}
