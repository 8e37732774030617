using System;

namespace RaldaVio.Launcher.Update
{
	/// <summary>
	/// Test helper: the update app's App is a WPF Application, which does not run here. Its UpdateAppArgs
	/// and VersionObject read only these two members of it.
	/// </summary>
	public static class App
	{
		public static string GetPathApp => AppDomain.CurrentDomain.BaseDirectory;

		public static int TryParseString(string res) => int.TryParse(res, out var val) ? val : 0;
	}
}
