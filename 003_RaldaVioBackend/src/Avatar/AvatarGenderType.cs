/*
 * Gender flags as separate bit values, so they can be ORed together.
 */
using System;

namespace RaldaVio.Backend.Avatar
{
	[Serializable]
	[Flags]
	public enum AvatarGenderType 
	{
		NONE	= 0,
		FEMALE	= (1 << 1),//2
		MALE	= (1 << 2),//4
		OTHER	= (1 << 3),//8
	}
}
