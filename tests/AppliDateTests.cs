/*
 * Checks startup date tracking. Startup loads the assembly again into a fresh collectible load
 * context, so AppliDate's static constructor runs anew against the current PlayerPrefs. It then
 * reads a member by name, as a parameterless static method if there is one, else as a static
 * property.
 */
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

/// 日付(AppliDate).
public class AppliDateTests
{
	/// アプリの起動: 新しく読み込んだ AppliDate の静的コンストラクタを走らせ, その公開メンバーを名前で読む.
	static Func<string, object> Startup()
	{
		var type = new AssemblyLoadContext(null, true).LoadFromAssemblyPath(typeof(AppliDate).Assembly.Location).GetType("AppliDate");
		return name => type.GetMethod(name)?.Invoke(null, null) ?? type.GetProperty(name).GetValue(null);
	}

	[Fact]
	public void FirstStartIsRecordedThenDaysCountFromTheSavedDates()
	{
		TestScene.Reset();
		var app = Startup();
		Assert.True((bool)app("IsFirstStartup"));
		Assert.True(PlayerPrefs.HasKey("インストした日"));
		Assert.Equal(0, app("CourseInstDays"));

		// 前の起動が残した値.
		PlayerPrefs.SetString("インストした日", DateTime.Now.AddDays(-10).ToBinary().ToString());
		PlayerPrefs.SetString("前回起動した日", DateTime.Now.AddDays(-3).ToBinary().ToString());
		// A second fresh startup finds the saved dates, so it counts ten days since install and
		// three since the previous start.
		app = Startup();
		Assert.False((bool)app("IsFirstStartup"));
		Assert.Equal(10, app("CourseInstDays"));
		Assert.Equal(3, app("CourseBeforeDays"));
	}
}
