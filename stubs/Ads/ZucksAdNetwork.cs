// Stand-in for Zucks Ad Network (IZucksBannerManager, PositionX, PositionY, AdSizeType): the types the plugin's own scripts use.
using System;

namespace ZucksAdNetwork
{
	public enum PositionX
	{
		Left,
		Center,
		Right
	}

	public enum PositionY
	{
		Top,
		Bottom
	}

	public enum AdSizeType
	{
		Banner,
		Rectangle
	}

	public interface IZucksBannerManager
	{
		event EventHandler<EventArgs> OnReceiveAd;
		event EventHandler<EventArgs> OnTapAd;
		event EventHandler<EventArgs> OnFailAd;

		void LoadBanner(string frameId, PositionX x, PositionY y, AdSizeType adSizeType, bool sizeAdjust, string unityVersion, string pluginVersion);
		void HideBanner();
		void DestroyBanner();
	}
}
