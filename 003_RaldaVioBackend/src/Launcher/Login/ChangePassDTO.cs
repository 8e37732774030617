/*
 * Carries the old and new password for a change request.
 */
using System;
using RaldaVio.Backend.ExceptionDetail;

namespace RaldaVio.Backend.Launcher.Login
{
	[Serializable]
	public class ChangePassDTO
	{
		public ChangePassDTO()
		{

		}

		public ChangePassDTO(string oldPass, string newPass)
		{
			OldPassword = oldPass;
			NewPassword = newPass;
		}

		public string OldPassword { get; set; }
		public string NewPassword { get; set; }

		public void Validate()
		{
			// Equal passwords are rejected with status 412. Two nulls compare as equal and also
			// throw.
			if (OldPassword == NewPassword)
				throw new ProblemDetailException(412, "Passwords are same", "Passwords are same");
		}
	}
}
