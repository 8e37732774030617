using System;
using Newtonsoft.Json;
using RaldaVio.Backend.ExceptionDetail;

namespace RaldaVio.Launcher.Models.WebRequestClient
{
	/// <summary>
	/// A failed request: the backend's ProblemDetail (Status, Title, Description), or the HTTP
	/// status when the body has none.
	/// </summary>
	public class ResponseError
	{
		public ResponseError(int status, string title, string description)
		{
			Status = status;
			Title = title;
			Description = description;
		}

		public int Status { get; }
		public string Title { get; }
		public string Description { get; }

		/// <summary>
		/// Reads a ProblemDetail-shaped body; any other body gives the HTTP status and reason.
		/// </summary>
		public static ResponseError Read(int httpStatus, string reason, string body)
		{
			try
			{
				var problem = JsonConvert.DeserializeObject<ProblemDetail>(body ?? "");
				if (problem != null && (!string.IsNullOrEmpty(problem.Title) || !string.IsNullOrEmpty(problem.Description)))
				{
					return new ResponseError(problem.Status != 0 ? problem.Status : httpStatus, problem.Title, problem.Description);
				}
			}
			catch (Exception)
			{
			}

			return new ResponseError(httpStatus, reason, httpStatus + " " + reason);
		}

		public string GetMessage()
		{
			return string.IsNullOrEmpty(Description) ? Title : Description;
		}

		public string GetDescription()
		{
			return Description;
		}

		public string GetLogMessage()
		{
			return "[" + Status + "] " + Title + " : " + Description;
		}
	}
}
