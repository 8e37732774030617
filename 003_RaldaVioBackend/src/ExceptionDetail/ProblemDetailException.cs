using System;

namespace RaldaVio.Backend.ExceptionDetail
{
	/// <summary>
	/// Exception form of ProblemDetail, thrown by model Validate methods with an HTTP-style
	/// status.
	/// </summary>
	[Serializable]
	public class ProblemDetailException : Exception
	{
		/// <summary>
		/// The base Exception message is left at its default; callers read Status, Title and
		/// Description.
		/// </summary>
		public ProblemDetailException(int status, string title, string description)
		{
			Status = status;
			Title = title;
			Description = description;
		}

		public int Status { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
	}
}
