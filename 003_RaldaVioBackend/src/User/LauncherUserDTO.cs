/*
 * Carries a user's first name, last name and nickname, set through the constructor or the
 * properties. A parameterless constructor is also available.
 */
using System;

namespace RaldaVio.Backend.User
{
	[Serializable]
	public class LauncherUserDTO
	{
		public LauncherUserDTO()
		{
		}

		public LauncherUserDTO(string firstName, string lastName, string nickName)
		{
			FirstName = firstName;
			LastName = lastName;
			NickName = nickName;
		}

		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string NickName { get; set; }
	}
}
