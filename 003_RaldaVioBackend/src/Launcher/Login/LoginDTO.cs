using System;

namespace RaldaVio.Backend.Launcher.Login
{
	[Serializable]
	public class LoginDTO
	{
		public LoginDTO()
		{

		}

		/// <summary>
		/// l is the login name and p the password.
		/// </summary>
		public LoginDTO(string l, string p)
		{
			this.Login = l;
			this.Password = p;
		}

		public string Login { get; set; }	
		public string Password { get; set; }
	}
}
