/*
 * Holds a user's achievement values keyed by AchievementType and renders itself as JSON for
 * logging, optionally passed through SerialiseHelper.Encode.
 */
using Newtonsoft.Json;
using RaldaVio.Backend.Helpers;
using RaldaVio.Backend.Logger;
using System;
using System.Collections.Generic;

namespace RaldaVio.Backend.Achievements
{
	[Serializable]
	public class AchievementsDTO : ILogObject
	{
		public Dictionary<AchievementType, int> UserAchievements;

		/// <summary>
		/// A null dictionary and one with no entries both count as empty.
		/// </summary>
		public bool IsEmpty()
		{
			return UserAchievements == null || !(UserAchievements.Count > 0);
		}

		public int GetCount()
		{
			if (IsEmpty())
				return 0;

			return UserAchievements.Count;
		}

		public void SetAchievementValue(AchievementType key, int value)
		{
			// The dictionary is replaced whenever it is empty, so a null field is created on the
			// first write.
			if (IsEmpty())
				UserAchievements = new Dictionary<AchievementType, int>();

			// Overwrites an existing key, because Dictionary.Add would throw on a duplicate.
			if (UserAchievements.ContainsKey(key))
				UserAchievements[key] = value;
			else
				UserAchievements.Add(key, value);
		}

		public string GetLog(bool isEncode = true)
		{
			if (isEncode)
				return SerialiseHelper.Encode(JsonConvert.SerializeObject(this));
			return JsonConvert.SerializeObject(this);
		}
	}
}
