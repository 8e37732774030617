/*
 * Ways a user can be signed in, with NONE as the default value 0.
 */
using System;

namespace RaldaVio.Backend.Login
{
	[Serializable]
	public enum SignInType
	{
		NONE,
		DORRANIX_USER,
		DORRANIX_GUEST,
		STEAM_USER
	}
}
