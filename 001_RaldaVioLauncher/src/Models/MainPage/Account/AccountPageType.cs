/*
 * Which account sub-page is shown; NONE is the zero default.
 */
using System;

namespace RaldaVio.Launcher.Models.MainPage.Account
{
	[Serializable]
	public enum AccountPageType
	{
		NONE,
		LOG_IN,
		PROFILE_INFO,
		FORGOT_PASSWORD
	}
}
