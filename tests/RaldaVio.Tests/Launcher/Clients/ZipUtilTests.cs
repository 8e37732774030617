using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ionic.Zip;
using RaldaVio.Launcher.Helpers;
using Xunit;

namespace RaldaVio.Tests.Launcher.Clients
{
	public class ZipUtilTests : IDisposable
	{
		private readonly string _root = Path.Combine(Path.GetTempPath(), "raldavio-zip-" + Guid.NewGuid().ToString("N"));

		public ZipUtilTests()
		{
			Directory.CreateDirectory(_root);
		}

		public void Dispose()
		{
			if (Directory.Exists(_root))
				Directory.Delete(_root, true);
		}

		[Fact]
		public void UnZipFiles_ExtractsClientArchive_WithProgressAndDone()
		{
			var archive = Path.Combine(_root, "1.0.0.0.dorranix");
			using (var zip = new ZipFile())
			{
				zip.AddEntry("version", Encoding.UTF8.GetBytes("encrypted-version"));
				zip.AddEntry("Game/Client.exe", new byte[5000]);
				zip.Save(archive);
			}

			var output = Path.Combine(_root, "VR");
			var util = new ZipUtil(archive);
			var entries = new List<int>();
			var done = 0;
			string error = null;
			util.ExtractingProgress += (entry, percent, name) => entries.Add(entry);
			util.ExtractingDone += () => done++;
			util.ExtractingError += message => error = message;

			Assert.Equal(2, util.GetEntryCount);
			util.UnZipFiles(output);

			Assert.Null(error);
			Assert.Equal(1, done);
			Assert.Equal("encrypted-version", File.ReadAllText(Path.Combine(output, "version")));
			Assert.Equal(5000, new FileInfo(Path.Combine(output, "Game", "Client.exe")).Length);
			Assert.Equal(3, entries[entries.Count - 1]);
		}

		[Fact]
		public void UnZipFiles_NotAnArchive_RaisesErrorOnly()
		{
			var archive = Path.Combine(_root, "broken.dorranix");
			File.WriteAllText(archive, "this is not a zip file");

			var util = new ZipUtil(archive);
			var done = 0;
			string error = null;
			util.ExtractingDone += () => done++;
			util.ExtractingError += message => error = message;

			util.UnZipFiles(Path.Combine(_root, "out"));

			Assert.Equal(0, util.GetEntryCount);
			Assert.NotNull(error);
			Assert.Equal(0, done);
		}
	}
}
