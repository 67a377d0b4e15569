/*
 * Captures console output to check that the dummy banner manager writes one line per call, in call
 * order.
 */
using Xunit;
using ZucksAdNetwork;

/// 広告バナーの代役 (ログだけ出す).
public class ZucksTests
{
	[Fact]
	public void DummyBannerManagerLogsEachCall()
	{
		var console = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		try
		{
			IZucksBannerManager banner = new DummyZucksBannerManager();
			banner.LoadBanner("frame", PositionX.Center, PositionY.Bottom, AdSizeType.Banner, true, "2018.4", "1.0");
			banner.HideBanner();
			banner.DestroyBanner();
		}
		finally
		{
			// Restored in finally so a failing call still leaves the console as it was.
			Console.SetOut(console);
		}
		Assert.Equal(new[] { "Dummy Load Banner", "Dummy Hide Banner", "Dummy Destroy Banner" }, log.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
	}
}
