/*
 * Avatar sources. The numeric values are what AvatarInfo writes into its pipe strings.
 */
using System;

namespace RaldaVio.Backend.Avatar
{
	[Serializable]
	public enum AvatarType 
	{
		DORRANIX, //0
		CUSTOM, //1
		BLOCKCHAIN //2
	}
}
