/*
 * Achievement kinds with explicit numeric values, used as the dictionary keys in AchievementsDTO.
 */
using System;

namespace RaldaVio.Backend.Achievements
{
	[Serializable]
	public enum AchievementType
	{
		CUSTOM_AVATAR = 1,
		PARCELS = 2,
		WORLDS = 3,
		ADMIN = 4,
		CAR = 5,
		KAYAK = 6,
		TIME_IN_DORRANIX = 7,
		RACE_PLACE = 8,
		ANNIHILATOR_PLACE = 9,
		SDK = 10,
		CUBE = 11
	}
}
