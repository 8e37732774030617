/*
 * Status, title and description of an error, with the same fields as ProblemDetailException.
 */
using System;

namespace RaldaVio.Backend.ExceptionDetail
{
	[Serializable]
	public class ProblemDetail
	{
		public int Status { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
	}
}
