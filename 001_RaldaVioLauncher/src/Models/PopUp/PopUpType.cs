/*
 * Kinds of pop-up; MAIN_POP_UP is zero, so it is the default value.
 */
using System;

namespace RaldaVio.Launcher.Models.PopUp
{
	[Serializable]
	public enum PopUpType
	{
		MAIN_POP_UP, 
		ALERT_MESSAGE, 
		TERMS_AND_CONDITION,
		IMPORT_PROFILE_IMAGE,
		PATCH_NOTES,
		SELECT_PATH_FOR_INSTALL
	}
}
