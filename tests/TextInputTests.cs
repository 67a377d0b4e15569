/*
 * Puts a uGUI input wrapper in hiragana mode, then checks that hiragana text survives end of edit
 * while other text is cleared, and checks what OnEndEdit reports each time.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// 文字入力 (ひらがなだけ残す).
public class TextInputTests
{
	[Fact]
	public void HiraganaInputIsKeptAndOtherInputCleared()
	{
		TestScene.Reset();
		var go = TestScene.Make("Input");
		var field = go.AddComponent<InputField>();
		var input = TestScene.Add<UIInputUGUI>(go, ("canvas", go.AddComponent<Canvas>()), ("input", field));
		// The enum type is read from the field's current value, so Hiragana can be parsed without
		// naming that type.
		var type = TestScene.Get(input, "inputtype").GetType();
		TestScene.Set(input, "inputtype", Enum.Parse(type, "Hiragana"));
		var ends = new List<string>();
		input.OnEndEdit += (value, endedit) => ends.Add(value + "/" + endedit);
		field.onValueChanged.AddListener(input.ValueChanged);
		go.SetActive(true);
		input.Init();
		Assert.False(input.IsActive);

		field.text = "にじ";
		input.EndEdit("にじ");
		Assert.Equal("にじ", field.text);
		input.OnOK();
		field.text = "rainbow";
		input.EndEdit("rainbow");
		Assert.Equal("", field.text);
		input.OnOK();
		Assert.Equal(new[] { "/にじ", "/" }, ends);
		Assert.Empty(Host.Exceptions);
	}
}
