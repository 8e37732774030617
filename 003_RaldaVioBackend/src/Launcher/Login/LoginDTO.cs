/*
 * Carries a login name and password, set through the constructor or the properties.
 */
using System;

namespace RaldaVio.Backend.Launcher.Login
{
	[Serializable]
	public class LoginDTO
	{
		public LoginDTO()
		{

		}

		public LoginDTO(string login, string password)
		{
			Login = login;
			Password = password;
		}

		public string Login { get; set; }	
		public string Password { get; set; }
	}
}
