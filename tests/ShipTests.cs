/*
 * Builds a Ship with five parts. Each part is a disabled alpha tween toward 1 whose finish sends
 * the part's TweenFinish message back to the ship, plus a guide and a hidden check. Get messages
 * for the first four parts, then GetSupport, must fade the parts in and swap guides for checks.
 * They must also set IsComplete and raise OnSupportFinish exactly once.
 */
using StageExtension;
using UnityEngine;
using Xunit;

/// 船 (部品を取るとチェックが付き, 部品が現れ, 五つ揃うと完成).
public class ShipTests
{
	[Fact]
	public void ShipIsCompleteAfterAllFiveParts()
	{
		TestScene.Reset();
		var root = TestScene.Make("Ship");
		var ship = root.AddComponent<Ship>();
		var parts = new Ship.SpriteTweenList();
		var guides = new SpriteRenderList();
		var checks = new SpriteRenderList();
		var names = new[] { "WoodBase", "Oar", "Rope", "Sail", "Support" };
		// The order of names fixes the index shared by parts, guides and checks.
		foreach (var name in names)
		{
			var go = TestScene.Make(name, root);
			var tween = TestScene.Add<SpriteGroupTweenAlpha>(go, ("_to", 1f), ("tween_groups", new List<SpriteRenderer> { go.AddComponent<SpriteRenderer>() }));
			tween.enabled = false;
			tween.OnFinish.AddListener(() => ship.SendMessage(name + "TweenFinish"));
			parts.Add(tween);
			guides.Add(TestScene.Make("Guide", root).AddComponent<SpriteRenderer>());
			checks.Add(TestScene.Make("Check", root).AddComponent<SpriteRenderer>());
			checks[^1].enabled = false;
		}
		TestScene.Set(ship, "parts", parts);
		TestScene.Set(ship, "guides", guides);
		TestScene.Set(ship, "checks", checks);
		int finished = 0;
		ship.OnSupportFinish += () => finished++;
		root.SetActive(true);

		foreach (var name in names[..4]) ship.SendMessage("Get" + name);
		Host.Run(0.5f);
		// After 0.5 s the first part's alpha is about 0.5, compared to one decimal place. After a
		// further second the fourth part's check shows and its guide hides.
		Assert.Equal(0.5f, parts[0].GetComponent<SpriteRenderer>().color.a, 1);
		Host.Run(1f);
		Assert.True(checks[3].enabled);
		Assert.False(guides[3].enabled);
		Assert.False(ship.IsComplete);

		ship.GetSupport();
		Host.Run(1.1f);
		Assert.True(ship.IsComplete);
		Assert.Equal(1, finished);
		Assert.Equal(1f, parts[4].GetComponent<SpriteRenderer>().color.a);
		Assert.All(checks, check => Assert.True(check.enabled));
		Assert.Empty(Host.Exceptions);
	}
}
