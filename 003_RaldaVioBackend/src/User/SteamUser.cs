/*
 * Holds a Steam user profile whose fields are named after the Steam Web API player summary: ids,
 * persona name and state, profile and avatar image URLs, visibility, timestamps and location
 * codes.
 */
using System;

namespace RaldaVio.Backend.User
{
	[Serializable]
	public class SteamUser
	{
		public string SteamId { get; set; }
		public int CommunityVisibilityState { get; set; }
		public int ProfileState { get; set; }
		public string PersonaName { get; set; }
		/// <summary>
		/// LastLogOff and TimeCreated are Unix timestamps in seconds in that API, stored here as
		/// int.
		/// </summary>
		public int LastLogOff { get; set; }
		public int CommentPermission { get; set; }
		public string ProfileUrl { get; set; }
		public string Avatar { get; set; }
		public string AvatarMedium { get; set; }
		public string AvatarFull { get; set; }
		public int PersonaState { get; set; }
		public string RealName { get; set; }
		public string PrimaryClanid { get; set; }
		public int TimeCreated { get; set; }
		public int PersonaStateFlags { get; set; }
		public string GameExtraInfo { get; set; }
		public string GameId { get; set; }
		public string LocCountryCode { get; set; }
		public string LocStateCode { get; set; }
		public int LocCityId { get; set; }
	}
}
