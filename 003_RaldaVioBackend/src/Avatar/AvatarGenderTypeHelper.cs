/*
 * Turns an AvatarGenderType into a capitalised display word.
 */
namespace RaldaVio.Backend.Avatar
{
	public static class AvatarGenderTypeHelper
	{
		public static string GetAvatarGenderAlias(this AvatarGenderType gender)
		{
			string lowerCase = gender.ToString()?.ToLower();

			// Anything of one character or less falls back to "Other". For example, MALE becomes
			// "Male".
			if (string.IsNullOrEmpty(lowerCase) || lowerCase.Length <= 1)
				return "Other";

			return char.ToUpper(lowerCase[0]) + lowerCase.Substring(1);
		}
	}
}
