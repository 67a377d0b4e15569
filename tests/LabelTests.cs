/*
 * Exercises UILabelTypewriter and UILabelCopy on bare objects built through TestScene. The
 * typewriter test plays "ab\nc" and waits for it to finish. A click then clears the label, raises
 * the private unityevent once and disables the collider. A second typewriter is clicked mid-play
 * to skip to the full text and is then faded out. The copy test checks that the label takes the
 * base label's text after one frame and that the copy component disables itself.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// 文字送りのラベルとコピーするラベル.
public class LabelTests
{
	static UILabelTypewriter Typewriter(out UILabel label)
	{
		var go = TestScene.Make("Typewriter");
		go.AddComponent<BoxCollider2D>();
		label = go.AddComponent<UILabel>();
		// The object is activated only after label, content and delaylast are set through their
		// private names.
		var typewriter = TestScene.Add<UILabelTypewriter>(go, ("label", label), ("content", "ab\nc"), ("delaylast", 0.5f));
		go.SetActive(true);
		return typewriter;
	}

	[Fact]
	public void TypewriterTypesInSkipsOnClickAndFades()
	{
		TestScene.Reset();
		var typewriter = Typewriter(out var label);
		int closed = 0;
		((UnityEvent)TestScene.Get(typewriter, "unityevent")).AddListener(() => closed++);
		typewriter.Play();
		Assert.Equal("a", label.text);
		Assert.True(Host.RunUntil(() => !typewriter.IsPlaying, 5));
		Assert.True(Time.time > 1.5f);
		Assert.Equal("ab\nc", label.text);
		// Once typing has finished, a click closes the label instead of skipping.
		typewriter.SendMessage("OnClick");
		Assert.Equal("", label.text);
		Assert.Equal(1, closed);
		Assert.False(typewriter.GetComponent<Collider2D>().enabled);

		var skipped = Typewriter(out var skiplabel);
		skipped.Play();
		Host.Frame();
		// A click one frame into playback stops it at once. Two more seconds of host time confirm
		// the full text stays.
		skipped.SendMessage("OnClick");
		Assert.False(skipped.IsPlaying);
		Host.Run(2f);
		Assert.Equal("ab\nc", skiplabel.text);
		// IFadeout over 0.5 s: at 0.25 s the alpha is between 0.3 and 0.7, and after a further 0.5
		// s it is exactly 0.
		skipped.StartCoroutine(skipped.IFadeout(0.5f));
		Host.Run(0.25f);
		Assert.InRange(skiplabel.color.a, 0.3f, 0.7f);
		Host.Run(0.5f);
		Assert.Equal(0f, skiplabel.color.a);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void LabelCopyCopiesTheBaseTextOnce()
	{
		TestScene.Reset();
		var go = TestScene.Make("Label");
		var label = go.AddComponent<UILabel>();
		var copybase = TestScene.Make("Base", go).AddComponent<UILabel>();
		copybase.text = "コピー";
		var copy = TestScene.Add<UILabelCopy>(go, ("label", label), ("copybase", copybase));
		go.SetActive(true);
		Host.Frame();
		Assert.Equal("コピー", label.text);
		Assert.False(copy.enabled);
		Assert.Empty(Host.Exceptions);
	}
}
