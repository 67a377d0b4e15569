// Stand-in for the maker's ad services (AdExtension.Singleton, AdExtension.MovieState, AdManager, AdInterstitial, AdUtility, AdEscapeBanner, ActPackage): nothing is shown; the state is kept for a run to read.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdExtension
{
	public enum MovieState
	{
		FINISH,
		CLOSE
	}

	/// <summary> シーン中の唯一のコンポーネントを返す. </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<T>();
				}
				return instance;
			}
		}
	}
}

/// <summary> バナーとレクタングル. 表示中の名前を保持する. </summary>
public class AdManager : AdExtension.Singleton<AdManager>
{
	/// <summary> バナーを表示中. </summary>
	public bool IsBanner { get; private set; }

	/// <summary> 名前を指定して表示したバナー. </summary>
	public List<string> Banners { get; } = new List<string>();

	/// <summary> 表示中のレクタングル. なければ null. </summary>
	public string Rectangle { get; private set; }

	public void BannerShow(params string[] names)
	{
		IsBanner = true;
		Banners.AddRange(names);
	}

	public void BannerHide()
	{
		IsBanner = false;
		Banners.Clear();
	}

	public void RectangleShow(string name)
	{
		Rectangle = name;
	}

	public void RectangleHide()
	{
		Rectangle = null;
	}
}

/// <summary> 全画面広告と動画広告. 動画は見せたことにしてすぐ終わる. </summary>
public class AdInterstitial : AdExtension.Singleton<AdInterstitial>
{
	/// <summary> 広告を出さない時 true (テストが設定する). </summary>
	public static bool IsExclusion { get; set; }

	/// <summary> 動画広告が用意できている. </summary>
	public static bool IsMovie { get; set; } = true;

	public static event Action<string, AdExtension.MovieState, object> OnMovieEvent;

	public bool IsInit { get; private set; }

	/// <summary> 出した全画面広告の数. </summary>
	public int ShowCount { get; private set; }

	public void Init()
	{
		IsInit = true;
	}

	public void StageSelectAdShow()
	{
		if (!IsExclusion)
		{
			ShowCount++;
		}
	}

	public void MovieShow()
	{
		if (OnMovieEvent != null)
		{
			OnMovieEvent("movie", AdExtension.MovieState.FINISH, null);
		}
	}

	/// <summary> 動画を破棄し, 受け手も外す. </summary>
	public void MovieDispose()
	{
		OnMovieEvent = null;
	}
}

public static class AdUtility
{
	/// <summary> 広告を出す版 (未購入). </summary>
	public static bool IsAd { get; set; } = true;
}

/// <summary> エスケイプ広告のバナー. </summary>
public class AdEscapeBanner : MonoBehaviour
{
	public bool IsShow { get; private set; }

	public void Init()
	{
		IsShow = false;
	}

	public void Show()
	{
		IsShow = true;
	}

	public void Hide()
	{
		IsShow = false;
	}
}

/// <summary> 起動時のパッケージ広告. 読み込みはすぐ終わり, 表示しても何も出さずにすぐ閉じる. </summary>
public class ActPackage : MonoBehaviour
{
	public event Action OnHide;
	public event Action<bool, string> OnLoaded;

	public bool IsLoaded { get; private set; }

	public bool EnableDisplay()
	{
		return true;
	}

	public void Load()
	{
		IsLoaded = true;
		if (OnLoaded != null)
		{
			OnLoaded(true, string.Empty);
		}
	}

	public void Show()
	{
		if (OnHide != null)
		{
			OnHide();
		}
	}
}
