using System.Globalization;
using System.Threading;
using RaldaVio.Launcher.Helpers;
using Xunit;

namespace RaldaVio.Tests.Launcher.Clients
{
	public class FileSizeFormatProviderTests
	{
		[Theory]
		[InlineData("{0:fs}", 512L, "512.00 B")]
		[InlineData("{0:fs}", 1536L, "1.50 KB")]
		[InlineData("{0:fs}", 5L * 1024 * 1024, "5.00 MB")]
		[InlineData("{0:fs1}", 3L * 1024 * 1024 * 1024, "3.0 GB")]
		[InlineData("{0:N0}", 2048L, "2,048")]
		public void Format_PicksUnitAndPrecision(string format, long bytes, string expected)
		{
			var culture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			try
			{
				Assert.Equal(expected, string.Format(new FileSizeFormatProvider(), format, bytes));
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}
	}
}
