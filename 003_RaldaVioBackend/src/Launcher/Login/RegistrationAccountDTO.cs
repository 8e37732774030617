/*
 * Holds the fields of a new account registration and serialises them with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System;

namespace RaldaVio.Backend.Launcher.Login
{
	[Serializable]
	public class RegistrationAccountDTO
	{
		public string UserName { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public DateTime DateOfBirth { get; set; }
		public string Country { get; set; }
		public string Email { get; set; }
		public string Password { get; set; }
		public string NickName { get; set; }

		/// <summary>
		/// Serialises every public property, DateOfBirth included, using Newtonsoft defaults.
		/// </summary>
		public string ToJSON()
			=> JsonConvert.SerializeObject(this);
	}
}
