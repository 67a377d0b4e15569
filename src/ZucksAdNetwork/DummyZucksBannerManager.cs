/*
 * Implements IZucksBannerManager with methods that only log a message and show, hide or destroy no
 * banner.
 */
using System;
using UnityEngine;

namespace ZucksAdNetwork
{
    public class DummyZucksBannerManager : IZucksBannerManager
    {
        /// <summary>
        /// Empty default handlers let callers raise these without a null check; this class never
        /// raises them.
        /// </summary>
        public event EventHandler<EventArgs> OnReceiveAd = delegate { };
        public event EventHandler<EventArgs> OnTapAd = delegate { };
        public event EventHandler<EventArgs> OnFailAd = delegate { };

        public void LoadBanner(string frameId, PositionX x, PositionY y, AdSizeType adSizeType, bool sizeAdjust, string unityVersion, string pluginVersion)
        {
            Debug.Log ("Dummy Load Banner");
        }

        public void HideBanner()
        {
            Debug.Log ("Dummy Hide Banner");
        }

        public void DestroyBanner()
        {
            Debug.Log ("Dummy Destroy Banner");
        }
    }
}
