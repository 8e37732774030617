using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using RaldaVio.Launcher.Models.BugReport;
using Xunit;

namespace RaldaVio.Tests.Launcher.BugReport
{
	public class ProgressStreamContentTests
	{
		// Sent in a form as UploadFilesProgress.UploadAsync sends an attachment.
		[Fact]
		public async Task Attachment_ReportsProgressWhileSent_AndReleasesItsStream()
		{
			var text = new string('x', 10000);
			var source = new MemoryStream(Encoding.ASCII.GetBytes(text));
			var file = new ProgressStreamContent(source, 4096);
			var reports = new List<long[]>();
			file.ProgressChanged += (bytes, currBytes, totalBytes) => reports.Add(new[] { bytes, currBytes, totalBytes });
			var form = new MultipartFormDataContent();
			form.Add(file, "Attachment", "log.txt");

			var sent = new MemoryStream();
			await form.CopyToAsync(sent);
			var body = Encoding.ASCII.GetString(sent.ToArray());

			Assert.Equal(new long[] { 4096, 8192, 10000 }, reports.Select(r => r[1]));
			Assert.All(reports, r => Assert.Equal(10000, r[2]));
			Assert.Equal(sent.Length, form.Headers.ContentLength);
			Assert.Contains("name=Attachment; filename=log.txt", body);
			Assert.Contains(text, body);

			form.Dispose();
			Assert.False(source.CanRead);
		}
	}
}
