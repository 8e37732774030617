using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using RaldaVio.Launcher.Models.UpdateApp;
using Xunit;

namespace RaldaVio.Tests.Launcher.Clients
{
	public class CompressorTests : IDisposable
	{
		private readonly string _root = Path.Combine(Path.GetTempPath(), "raldavio-update-" + Guid.NewGuid().ToString("N"));

		public CompressorTests()
		{
			Directory.CreateDirectory(_root);
		}

		public void Dispose()
		{
			if (Directory.Exists(_root))
				Directory.Delete(_root, true);
		}

		[Fact]
		public void CompressDirectory_ThenDecompress_RestoresFiles()
		{
			var source = Path.Combine(_root, "in");
			Directory.CreateDirectory(Path.Combine(source, "sub"));
			File.WriteAllText(Path.Combine(source, "launcher.txt"), "launcher");
			File.WriteAllText(Path.Combine(source, "sub", "data.txt"), "data");
			var big = new byte[1000000];
			new Random(3).NextBytes(big);
			File.WriteAllBytes(Path.Combine(source, "big.bin"), big);

			var archive = Path.Combine(_root, "update.dorranix");
			var target = Path.Combine(_root, "out");
			var compressor = new Compressor();
			var names = new List<string>();
			var decompressed = 0;
			compressor.OnDecompress += () => decompressed++;

			compressor.CompressDirectory(source, archive, null);
			compressor.DecompressToDirectory(archive, target, names.Add);

			Assert.Equal(1, decompressed);
			Assert.Equal(3, names.Count);
			Assert.Equal(big, File.ReadAllBytes(Path.Combine(target, "big.bin")));
			Assert.Equal("launcher", File.ReadAllText(Path.Combine(target, "launcher.txt")));
			Assert.Equal("data", File.ReadAllText(Path.Combine(target, "sub", "data.txt")));
		}

		[Fact]
		public void DecompressToDirectory_SkipsEntryOutsideTarget()
		{
			var archive = Path.Combine(_root, "evil.dorranix");
			using (var file = new FileStream(archive, FileMode.Create))
			using (var zip = new GZipStream(file, CompressionMode.Compress))
			{
				WriteEntry(zip, ".." + Path.DirectorySeparatorChar + "evil.txt", "evil");
				WriteEntry(zip, "good.txt", "good");
			}

			var target = Path.Combine(_root, "out");
			new Compressor().DecompressToDirectory(archive, target, null);

			Assert.False(File.Exists(Path.Combine(_root, "evil.txt")));
			Assert.Equal("good", File.ReadAllText(Path.Combine(target, "good.txt")));
		}

		// The update archive's entry: name length, UTF-16 name chars, content length, content.
		private static void WriteEntry(Stream stream, string name, string content)
		{
			stream.Write(BitConverter.GetBytes(name.Length), 0, sizeof(int));
			foreach (char c in name)
				stream.Write(BitConverter.GetBytes(c), 0, sizeof(char));

			var bytes = Encoding.UTF8.GetBytes(content);
			stream.Write(BitConverter.GetBytes(bytes.Length), 0, sizeof(int));
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
