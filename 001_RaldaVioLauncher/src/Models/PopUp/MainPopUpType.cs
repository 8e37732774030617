/*
 * Kinds of content for the main pop-up, with NONE as the zero default.
 */
using System;

namespace RaldaVio.Launcher.Models.PopUp
{
	[Serializable]
	public enum MainPopUpType
	{
		NONE,
		FEEDBACK,
		BUG_REPORT,
		CHANGE_PASSWORD,
		NO_INTERNET_CONNECTION,
		SERVER_IS_DOWN,
		UPDATES,
		TERMS_AND_CONDITION
	}
}
