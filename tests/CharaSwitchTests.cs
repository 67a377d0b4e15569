/*
 * Checks the character switch button in a stage scene. Each OnSwitch flips CharaSwitch.IsChara,
 * saves it as ischara, turns the child sprite gray or white, and moves the slider between the
 * origin and its tween target. A text that is open when the button is pressed gets closed.
 */
using UI;
using UnityEngine;
using Xunit;

/// キャラ表示の切り替えボタン.
public class CharaSwitchTests
{
	[Fact]
	public void SwitchFlipsAndSavesCharaGraysTheButtonAndClosesTheText()
	{
		TestScene.Reset();
		StageScene<GameStage00> stage = null;
		UI2DSprite sprite = null;
		UICharaSwitchButton button = null;
		TestScene.Load("Stage01", () =>
		{
			stage = new StageScene<GameStage00>(new[] { "部屋" });
			var go = TestScene.Make("CharaSwitch", stage.toolbar.gameObject);
			sprite = go.AddComponent<UI2DSprite>();
			var slider = TestScene.Add<TweenPosition>(TestScene.Make("Slider", go), ("to", new Vector3(50, 0, 0)));
			slider.enabled = false;
			button = TestScene.Add<UICharaSwitchButton>(go, ("sliderbutton", slider), ("charaswitch", TestScene.Add<NGUIChildColor>(go, ("childs", new List<UI2DSprite> { sprite }))));
			stage.Start();
		});
		Assert.Equal(Color.white, sprite.color);

		stage.text.Show("op", "op1");
		button.OnSwitch();
		// Runs a little over a second so that the flag, the colour and the slider position have
		// settled before they are checked.
		Host.Run(1.1f);
		Assert.False(CharaSwitch.IsChara);
		Assert.Equal(0, PlayerPrefs.GetInt("ischara"));
		Assert.Equal(Color.gray, sprite.color);
		Assert.False(stage.text.IsActive);
		Assert.Equal(new Vector3(50, 0, 0), button.transform.Find("Slider").localPosition);

		button.OnSwitch(); // テキストが出ていない時も切り替わる
		Host.Run(1.1f);
		Assert.True(CharaSwitch.IsChara);
		Assert.Equal(Color.white, sprite.color);
		Assert.Equal(Vector3.zero, button.transform.Find("Slider").localPosition);
		Assert.Empty(Host.Exceptions);
	}
}
