using System;
using System.IO;
using RaldaVio.Backend.Login;
using RaldaVio.Core.Helpers;
using RaldaVio.Core.Logger;
using Xunit;
using BackendSerialise = RaldaVio.Backend.Helpers.SerialiseHelper;
using CoreSerialise = RaldaVio.Core.Helpers.SerialiseHelper;

namespace RaldaVio.Tests.Core
{
	// Debugger keeps one static log path, so the tests that log share this class and run one by one.
	public class HelperTests : IDisposable
	{
		private readonly string _root = Path.Combine(Path.GetTempPath(), "raldavio-core-" + Guid.NewGuid().ToString("N"));

		public void Dispose()
		{
			Debugger.Initialise(null);
			if (Directory.Exists(_root))
				Directory.Delete(_root, true);
		}

		[Fact]
		public void DirectoryHelper_CreateSizeEmptyDelete()
		{
			var dir = Path.Combine(_root, "d");
			Assert.True(DirectoryHelper.CreateDir(dir));
			Assert.False(DirectoryHelper.CreateDir(dir));
			Assert.True(DirectoryHelper.IsExistDir(dir));
			Assert.True(DirectoryHelper.IsEmptyDir(dir));

			File.WriteAllBytes(Path.Combine(dir, "a.bin"), new byte[10]);
			Directory.CreateDirectory(Path.Combine(dir, "sub"));
			File.WriteAllBytes(Path.Combine(dir, "sub", "b.bin"), new byte[5]);
			var info = new DirectoryInfo(dir);
			Assert.False(DirectoryHelper.IsEmptyDir(dir));
			Assert.Equal(10, info.GetDirectorySize());
			Assert.Equal(15, info.GetDirectorySize(SearchOption.AllDirectories));

			Assert.False(DirectoryHelper.DeleteDir(dir, deleteIfNotEmpty: false));
			Assert.True(Directory.Exists(dir));

			Assert.True(DirectoryHelper.EmptyDir(dir));
			Assert.True(Directory.Exists(dir));
			Assert.True(DirectoryHelper.IsEmptyDir(dir));

			File.WriteAllText(Path.Combine(dir, "c.txt"), "x");
			Assert.True(DirectoryHelper.DeleteDir(dir));
			Assert.False(DirectoryHelper.IsExistDir(dir));
		}

		[Fact]
		public void DirectoryHelper_MissingFolder()
		{
			var dir = Path.Combine(_root, "missing");

			Assert.True(DirectoryHelper.IsEmptyDir(dir));
			Assert.Equal(0, new DirectoryInfo(dir).GetDirectorySize());
			Assert.True(DirectoryHelper.DeleteDir(dir));
			Assert.True(DirectoryHelper.EmptyDir(dir));
			Assert.False(DirectoryHelper.IsExistDir(""));
		}

		[Fact]
		public void Debugger_WritesLinesAndExceptionsToLogFile()
		{
			var file = Path.Combine(_root, "logs", "launcher.log");
			Debugger.Initialise(file);

			Debugger.Log("first line");
			Debugger.Log(new InvalidOperationException("boom"));

			var text = File.ReadAllText(file);
			Assert.StartsWith("first line\r\n", text);
			Assert.Contains("boom", text);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void SerialiseHelper_RoundTrips(bool core)
		{
			Func<string, string> encode = core ? CoreSerialise.Encode : BackendSerialise.Encode;
			Func<string, string> decode = core ? CoreSerialise.Decode : BackendSerialise.Decode;
			Func<string, string> serialise = core ? CoreSerialise.Serialise : BackendSerialise.Serialise;
			Func<string, string> deserialise = core ? CoreSerialise.Deserialise : BackendSerialise.Deserialise;
			const string text = "Ab|{\"x\":1} ÿ ü ✓ \u00f0\u00ff";

			Assert.NotEqual(serialise(text), encode(text));
			Assert.Equal(text, decode(encode(text)));
			Assert.Equal(text, deserialise(serialise(text)));
			Assert.Equal(string.Empty, serialise(""));
			Assert.Equal(string.Empty, deserialise(null));

			var token = new DecodedToken { nameid = "n", exp = 7 };
			var back = core
				? CoreSerialise.Deserialise<DecodedToken>(CoreSerialise.Serialise((object)token))
				: BackendSerialise.Deserialise<DecodedToken>(BackendSerialise.Serialise((object)token));
			Assert.Equal("n", back.nameid);
			Assert.Equal(7, back.exp);
			Assert.Null(core ? CoreSerialise.Serialise((object)null) : BackendSerialise.Serialise((object)null));
			Assert.Equal(7, (core ? CoreSerialise.Decode<DecodedToken>(CoreSerialise.Encode("{\"exp\":7}")) : BackendSerialise.Decode<DecodedToken>(BackendSerialise.Encode("{\"exp\":7}"))).exp);
		}
	}
}
