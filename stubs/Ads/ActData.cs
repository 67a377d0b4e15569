// Stand-in for the maker's remote settings (Act.ActData): reads `key=value` lines from Resources/act.txt.
using System.Collections.Generic;
using UnityEngine;

namespace Act
{
	public static class ActData
	{
		private static Dictionary<string, string> datas;

		private static Dictionary<string, string> GetDatas
		{
			get
			{
				if (datas == null)
				{
					var asset = Resources.Load<TextAsset>("act");
					if (asset == null)
					{
						return new Dictionary<string, string>();
					}
					datas = new Dictionary<string, string>();
					foreach (var line in asset.text.Split('\n'))
					{
						int index = line.IndexOf('=');
						if (index > 0)
						{
							datas[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
						}
					}
				}
				return datas;
			}
		}

		/// <summary> 値. なければ空文字. </summary>
		public static string GetString(string key)
		{
			return GetDatas.TryGetValue(key, out var value) ? value : string.Empty;
		}

		public static int GetInt(string key, int defaultvalue = 0)
		{
			return int.TryParse(GetString(key), out var value) ? value : defaultvalue;
		}
	}
}
