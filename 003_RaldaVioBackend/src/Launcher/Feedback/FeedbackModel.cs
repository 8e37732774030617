using System;
using RaldaVio.Backend.ExceptionDetail;

namespace RaldaVio.Backend.Launcher.Feedback
{
	[Serializable]
	public class FeedbackModel
	{
		public int Assessment { get; set; }
		public string Category { get; set; }
		public string Email { get; set; }
		public string BodyOfFeedback { get; set; }

		/// <summary>
		/// Throws ProblemDetailException: 412 when Assessment is outside 1 to 5, 400 when any text
		/// field is null or empty.
		/// </summary>
		public void Validate()
		{
			if (Assessment < 1 || Assessment > 5)
				throw new ProblemDetailException(412, "Problem whith Assessment", "Assessment value is out of range");

			if (string.IsNullOrEmpty(Category) ||
				string.IsNullOrEmpty(Email) ||
				string.IsNullOrEmpty(BodyOfFeedback))
				throw new ProblemDetailException(400, "Field is null or empty", "some field is null or empty");
		}
	}
}
