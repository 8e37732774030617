/*
 * BugReportModel carries the fields a user submits. BugReportData adds an id, a feedback date and
 * an attachment path.
 */
using System;

namespace RaldaVio.Backend.Launcher.BugReport
{
	[Serializable]
	public class BugReportData
	{
		public int Id { get; set; }
		public DateTime DateOfFeedback { get; set; }
		public string Category { get; set; }
		public string VersionOfBuild { get; set; }
		public string Title { get; set; }
		public string BodyOfReport { get; set; }
		public string Email { get; set; }
		public string PathToTheAttachment { get; set; }
	}

	[Serializable]
	public class BugReportModel
	{
		public string Category { get; set; }
		public string VersionOfBuild { get; set; }
		public string Title { get; set; }
		public string BodyOfReport { get; set; }
		public string Email { get; set; }
	}
}
