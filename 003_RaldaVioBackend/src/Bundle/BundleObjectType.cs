/*
 * Bundle content kinds as single-bit values from 2 to 16.
 */
using System;

namespace RaldaVio.Backend.Bundle
{
	[Serializable]
	public enum BundleObjectType 
	{
		AVATAR = 1 << 1,//2
		BUILDING_ITEM = 1 << 2,//4
		INVENTORY_OBJECT = 1 << 3,//8
		DORRANIX_WORLD = 1 << 4//16
	}
}
