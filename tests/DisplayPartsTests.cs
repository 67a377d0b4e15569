/*
 * Exercises several small display components, each in its own minimal object tree built with
 * TestScene. Most are activated and advanced a frame before their visible state (colours, field of
 * view, digit sprites, play counts) is checked. Every test ends by requiring that Host logged no
 * exceptions.
 */
using StageExtension;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// 小さな表示部品.
public class DisplayPartsTests
{
	[Fact]
	public void GroupsSetTheirChildrensColour()
	{
		TestScene.Reset();
		var go = TestScene.Make("Group");
		var sprite = TestScene.Make("Sprite", go).AddComponent<SpriteRenderer>();
		var group = TestScene.Add<SpriteGroup>(go, ("color", Color.red), ("groups", new List<SpriteRenderer> { sprite }));
		// Starting from Color.clear shows whether OnChangeColor fired at all.
		var got = Color.clear;
		((ChangeColor)TestScene.Get(group, "OnChangeColor")).AddListener(color => got = color);
		var child = TestScene.Make("Child", go).AddComponent<UI2DSprite>();
		var childcolor = TestScene.Add<NGUIChildColor>(go, ("childs", new List<UI2DSprite> { child }));
		go.SetActive(true);

		Host.Frame();
		Assert.Equal(Color.red, sprite.color);
		Assert.Equal(Color.red, got);
		// Switching animatype to Alpha keeps the red and applies alpha 0.5 on the next frame,
		// giving (1, 0, 0, 0.5).
		TestScene.Set(group, "animatype", SpriteGroup.Type.Alpha);
		TestScene.Set(group, "alpha", 0.5f);
		Host.Frame();
		Assert.Equal(new Color(1, 0, 0, 0.5f), sprite.color);
		childcolor.SetColor(0.5f, 0.5f, 0.5f, 1f);
		// (0.5, 0.5, 0.5, 1) is exactly Unity's Color.gray.
		Assert.Equal(Color.gray, child.color);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void MapShowsTheLineForItsSide()
	{
		TestScene.Reset();
		FrontAndBack side = null;
		Map map = null;
		StageScene<GameStage00> stage = null;
		TestScene.Load("Stage01", () =>
		{
			stage = new StageScene<GameStage00>(new[] { "部屋" });
			var go = TestScene.Make("Map", stage.root);
			side = TestScene.Add<FrontAndBack>(go, ("front", TestScene.Make("Front", go)), ("back", TestScene.Make("Back", go)));
			map = TestScene.Add<Map>(go, ("self", side));
			stage.Start();
		});

		// The front side gives the front map text; once that text is closed and OnBack flips the
		// map, the back text is shown.
		map.ShowEvent();
		Assert.Equal("洋風(中)の地図表", stage.text.GetCallTag);
		TestScene.RunTalking(() => !stage.text.IsActive);
		side.OnBack();
		map.ShowEvent();
		Assert.Equal("洋風(中)の地図裏", stage.text.GetCallTag);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CameraFOVFollowsTheScreenHeight()
	{
		TestScene.Reset();
		var go = TestScene.Make("Camera");
		var camera = go.AddComponent<Camera>();
		go.AddComponent<CameraFOV>();
		go.SetActive(true);
		Host.Frame();
		// Expected value is 115 × 1136 / 960 ≈ 136.083, compared to three decimals.
		Assert.Equal(115f * 1136 / 960, camera.fieldOfView, 3);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PrisonEffectShowsTheStageNumberAndPlaysTheChains()
	{
		TestScene.Reset();
		TestScene.Load("Stage12", () => { });
		var go = TestScene.Make("Prison");
		var chains = TestScene.Make("Chains", go).AddComponent<Animation>();
		chains.gameObject.SetActive(false);
		var digits = new List<Image> { TestScene.Make("One", go).AddComponent<Image>(), TestScene.Make("Ten", go).AddComponent<Image>() };
		var numbers = Enumerable.Range(0, 10).Select(i => new Sprite { name = i.ToString() }).ToList();
		var effect = TestScene.Add<PrisonEffect>(go, ("chains", chains), ("stageid", digits), ("numbers", numbers));
		go.SetActive(true);

		// With Stage12 loaded, Init puts sprite "2" in the first image and "1" in the second,
		// taken from numbers indexed 0 to 9.
		effect.Init();
		Assert.Equal("2", digits[0].sprite.name);
		Assert.Equal("1", digits[1].sprite.name);
		effect.AnimaEffect();
		Assert.True(chains.gameObject.activeSelf);
		// The chains must switch themselves off within three seconds, having played exactly one
		// clip.
		Assert.True(Host.RunUntil(() => !chains.gameObject.activeSelf, 3));
		Assert.Single(chains.PlayedClips);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ParticleBufferPlaysOnEachEnable()
	{
		TestScene.Reset();
		var go = TestScene.Make("Particle");
		var particle = go.AddComponent<ParticleSystem>();
		go.AddComponent<ParticleBuffer>();
		go.SetActive(true);
		go.SetActive(false);
		go.SetActive(true);
		// Two activations give two plays; the deactivation between them plays nothing.
		Assert.Equal(2, particle.PlayCount);
		Assert.Empty(Host.Exceptions);
	}
}
