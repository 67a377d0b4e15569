/*
 * Shows text a line at a time: Show looks up lines by level and tag in a table parsed once and
 * shared by all windows, each tap advances one line and the tap on the last line closes; every
 * change is pushed to all UITextWindowOption children.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI.TextWindowExtention.Option;

namespace UI
{
	/// <summary>
	/// テキストウィンドウ. テキストデータ(Resources/text: レベル[TAB]呼び出しタグ[TAB]一行)の
	/// 一件の行を順に出し、タップ(OnTap)で次の行へ進み、最後の行で閉じる.
	/// </summary>
	public class UITextWindow : MonoBehaviour
	{
		/// <summary> ウィンドウ本体(閉じている間は非表示). </summary>
		[SerializeField]
		private GameObject window;

		/// <summary> レベル/タグ → 行. </summary>
		private static Dictionary<string, List<string>> textdata;

		/// <summary>
		/// Empty until Init collects the children, so SetText before Init reaches no display.
		/// </summary>
		private UITextWindowOption[] options = new UITextWindowOption[0];
		private List<string> lines = new List<string>();
		private int index;

		public bool IsActive { get; private set; }
		/// <summary> 出している行. </summary>
		public string GetText { get { return IsActive ? lines[index] : string.Empty; } }
		/// <summary> 出している件の呼び出しタグ. </summary>
		public string GetCallTag { get; private set; }

		public void Init()
		{
			options = GetComponentsInChildren<UITextWindowOption>(true);
			OnClose_NoSound();
		}

		/// <summary> テキストデータの一件の行. なければ null. </summary>
		public static List<string> GetLines(string level, string calltag)
		{
			if (textdata == null)
			{
				textdata = new Dictionary<string, List<string>>();
				var asset = Resources.Load<TextAsset>("text");
				// A missing asset leaves an empty table, so every lookup then gives null.
				foreach (var row in (asset != null ? asset.text : string.Empty).Split('\n'))
				{
					var cols = row.TrimEnd('\r').Split('\t');
					// Lines starting with # are skipped as comments, as are rows with fewer than
					// three tab fields; fields after the third are ignored.
					if (cols.Length < 3 || row.StartsWith("#")) continue;
					var key = cols[0] + "/" + cols[1];
					// Rows with the same level and tag append in file order, e.g. two rows for
					// 1/intro make a two-line entry.
					if (!textdata.ContainsKey(key)) textdata[key] = new List<string>();
					textdata[key].Add(cols[2]);
				}
			}
			List<string> ret;
			return textdata.TryGetValue(level + "/" + calltag, out ret) ? ret : null;
		}

		/// <summary> 一件を出す. </summary>
		public void Show(string level, string calltag)
		{
			var data = GetLines(level, calltag);
			if (data == null)
			{
				Debug.LogWarning(PublicMethod.StringBuild("テキストがない: ", level, "/", calltag));
				return;
			}
			GetCallTag = calltag;
			// This is the cached list itself, not a copy, so changing it would change the shared
			// table.
			lines = data;
			index = 0;
			IsActive = true;
			if (window != null) window.SetActive(true);
			SetText();
		}

		/// <summary> ゲーム外(オープニング・エンディング)で一件を出し、閉じられるまで待つ. </summary>
		public IEnumerator OnGameOutShow(string level, string calltag)
		{
			Show(level, calltag);
			// Waits until a tap past the last line or a close sets IsActive to false.
			while (IsActive)
			{
				yield return null;
			}
		}

		private void SetText()
		{
			foreach (var option in options)
			{
				option.SetText(GetText);
			}
		}

		/// <summary> ウィンドウをタップした時: 次の行へ、最後なら閉じる. </summary>
		public void OnTap()
		{
			if (!IsActive)
			{
				return;
			}
			// With three lines, Show displays index 0, two taps move to 1 and 2, and the third tap
			// closes.
			if (index + 1 < lines.Count)
			{
				index++;
				AudioController.Play("text");
				SetText();
			}
			else
			{
				OnClose();
			}
		}

		public void OnClose()
		{
			AudioController.Play("btn");
			OnClose_NoSound();
		}

		/// <summary> 音を鳴らさずに閉じる. </summary>
		public void OnClose_NoSound()
		{
			IsActive = false;
			if (window != null) window.SetActive(false);
			SetText();
		}
	}
}
