/*
 * Animation behaviours are tested by building small scenes through Play and Scenes, stepping
 * frames with Host and sampling transforms and sprite colours as they go. Level() builds a
 * playable level with extra animated objects whose motion waits for the clock to start, while
 * Scene() builds a bare scene whose behaviours start at once. Max runs frames for a span of time
 * and keeps the largest reading. Tests pass it a negated probe to get the smallest reading
 * instead.
 */
using System;
using UnityEngine;
using Xunit;

public class AnimationTests
{
	static Transform Find(string name)
	{
		return GameObject.Find(name).transform;
	}

	/// <summary>Runs frames for the given seconds and gives the largest value the probe read.</summary>
	static float Max(float seconds, Func<float> probe)
	{
		// Starting at float.MinValue lets a negated probe, whose readings are all negative, still
		// report its true largest value. The loop runs seconds / Host.FrameTime frames, rounded
		// up.
		float max = float.MinValue;
		for (int i = 0; i < seconds / Host.FrameTime; i++)
		{
			Host.Frames(1);
			max = Math.Max(max, probe());
		}
		return max;
	}

	//===================================
	//  THOSE THAT WAIT FOR THE CLOCK
	//===================================
	static void Level()
	{
		Play.Level("Animated", () =>
		{
			Scenes.Add<HideAndSeek>(Scenes.Make("Seeker", null, 5, 5, 0));
			GameObject hint = Scenes.Make("Hint", null, 16, 9, 0);
			Scenes.Sprite(hint, "hint");
			Scenes.Add<HintController>(hint).runInGame = true;
		});
		// Five seconds of frames run before each test reads the level.
		Host.Seconds(5);
	}

	[Fact]
	public void BlocksSlideInOnceTheClockRuns()
	{
		// A level with a deeper block first: the next level's delays come from its own depths.
		Play.Level("Deep", () => Play.Piece("block_bar").position = new Vector3(2, 6, 10));
		Level();
		Transform bar = Play.Piece("block_bar");
		BoxCollider box = (BoxCollider)bar.GetComponent(typeof(BoxCollider));
		Assert.Equal(2f, bar.position.x);
		Host.Tap("StartGameButton");
		// Frames are stepped one at a time until the bar's collider goes off. At that frame the
		// bar sits 4 units left of its place, at x -2, and is partly transparent.
		while (box.enabled)
			Host.Frames(1);
		Assert.Equal(-2f, bar.position.x);
		Assert.True(Play.Find<tk2dSprite>("block_bar").color.a < 1);
		Host.Seconds(1);
		Assert.Equal(2f, bar.position.x);
		Assert.True(box.enabled);
		Assert.Equal(1f, Play.Find<tk2dSprite>("block_bar").color.a);
	}

	[Fact]
	public void HideAndSeekHidesAndShowsOnceTheClockRuns()
	{
		Level();
		Assert.Equal(0f, Find("Seeker").position.z);
		Host.StartGame();
		// The seeker's deepest point is z -20, read as the largest -z. Over the next 4.5 s its
		// largest z is 0, so it comes back to z 0 and rises no higher.
		Assert.Equal(20f, Max(7, () => -Find("Seeker").position.z));
		Assert.Equal(0f, Max(4.5f, () => Find("Seeker").position.z));
	}

	[Fact]
	public void AHintFadesInPulsesFadesOutAndGoesOnceTheClockRuns()
	{
		Level();
		Assert.Equal(0f, Find("Hint").position.z);
		Host.StartGame();
		Assert.Equal(1f, Play.Find<tk2dSprite>("Hint").color.a);
		Assert.Equal(-9.5f, Find("Hint").position.z);
		// Over three seconds the hint's x scale peaks between 1.1 and 1.13. Three seconds later
		// the hint has been destroyed, so Find gives null.
		Assert.InRange(Max(3, () => Find("Hint").localScale.x), 1.1f, 1.13f);
		Host.Seconds(3);
		Assert.Null(GameObject.Find("Hint"));
	}

	//===================================
	//  THOSE THAT START AT ONCE
	//===================================
	static void Scene()
	{
		Play.Scene("Animations", () =>
		{
			Scenes.Add<Bubble>(Scenes.Make("Bubble", null, 10, 2, 0));
			Transform shine = Scenes.Make("Shine", null, 0, 0, 0).transform;
			Transform stars = Scenes.Make("Stars", shine, 0, 0, 0).transform;
			for (int i = 0; i < 4; i++)
				Scenes.Make("Star", stars, i, 0, 0);
			Scenes.Add<StarShine>(stars.gameObject);
			Scenes.Add<GridHighlight>(Scenes.Make("Highlight", null, 0, 3, 0));
			Scenes.Add<ReadyFrame>(Scenes.Make("Frame", null, 8, 0, 0));
			Scenes.Add<ReadyCounter>(Scenes.Make("Counter", null, 0, 0, 0)).startDelay = 0.5f;
			Scroll scroll = Scenes.Add<Scroll>(Scenes.Make("Scroller", null, 0, 10, 0));
			scroll.delay = 0.5f;
			scroll.speed = 5;
			SlideIn slide = Scenes.Add<SlideIn>(Scenes.Make("Slider", null, 10, 0, 0));
			slide.delay = 0.5f;
			slide.interval = 1;
		});
	}

	[Fact]
	public void ABubbleGrowsRisesToSixteenWobblingAndStartsOver()
	{
		Scene();
		Transform bubble = Find("Bubble");
		Assert.Equal(0f, bubble.localScale.x);
		float scale = 0, x = 10;
		int right = 0, left = 0;
		// The loop stops when the bubble reaches y 16 or after 60 s of frames, whichever comes
		// first. The counts right and left tally the frames in which x rose or fell, which shows
		// the wobble.
		for (int i = 0; i < 60 / Host.FrameTime && bubble.position.y < 16; i++)
		{
			Host.Frames(1);
			scale = Math.Max(scale, bubble.localScale.x);
			right += bubble.position.x > x ? 1 : 0;
			left += bubble.position.x < x ? 1 : 0;
			x = bubble.position.x;
		}
		Assert.True(bubble.position.y >= 16);
		Assert.InRange(scale, 0.6f, 1.04f);
		Assert.True(right > 0 && left > 0);
		// The lowest y over the next 1.5 s is 2, the y the bubble was made at, so it starts over
		// from there.
		Assert.Equal(-2f, Max(1.5f, () => -bubble.position.y));
	}

	[Fact]
	public void StarsTwinkleWhileTheirParentPulses()
	{
		Scene();
		Transform stars = Find("Stars");
		float[] max = new float[4];
		for (int frame = 0; frame < 10 / Host.FrameTime; frame++)
		{
			Host.Frames(1);
			for (int i = 0; i < 4; i++)
			{
				max[i] = Math.Max(max[i], stars.GetChild(i).localScale.x);
				// The x and y scales agree to four decimals on every frame, so each star scales
				// evenly.
				Assert.Equal(stars.GetChild(i).localScale.x, stars.GetChild(i).localScale.y, 4);
			}
		}
		Assert.All(max, m => Assert.InRange(m, 0.95f, 1.05f));
		// Shine's scale peaks at about 1.03 within 12 s and drops to about 0.97 within the
		// following 14 s.
		Assert.InRange(Max(12, () => Find("Shine").localScale.x), 1.03f, 1.031f);
		Assert.InRange(Max(14, () => -Find("Shine").localScale.x), -0.97f, -0.969f);
	}

	[Fact]
	public void AGridHighlightPulsesAfterADelayByItsX()
	{
		Scene();
		Transform highlight = Find("Highlight");
		Assert.Equal(0.1f, highlight.localPosition.z);
		// The scale stays 0 for 5.9 s and then reaches 1 within 2.5 s; by that time its z has
		// moved from 0.1 to -0.1.
		Assert.Equal(0f, Max(5.9f, () => highlight.localScale.x));
		Assert.Equal(1f, Max(2.5f, () => highlight.localScale.x));
		Assert.Equal(-0.1f, highlight.localPosition.z);
		Host.Seconds(2);
		Assert.Equal(0f, highlight.localScale.x);
		Assert.True(Max(5, () => highlight.localScale.x) > 0);
	}

	[Fact]
	public void TheReadyFrameSlidesToItsMirrorAndTheCounterWidensAndShrinks()
	{
		Scene();
		Host.Seconds(0.8f);
		Assert.Equal(1f, Find("Counter").localScale.x);
		Host.Seconds(0.2f);
		Assert.InRange(Find("Frame").localPosition.x, -0.5f, 0.5f);
		Host.Seconds(0.6f);
		Assert.Equal(0f, Find("Counter").localScale.x);
		Host.Seconds(0.9f);
		// The frame, made at x 8, ends at -8 to one decimal, and its ReadyFrame is disabled by
		// then.
		Assert.Equal(-8f, Find("Frame").localPosition.x, 1);
		Assert.False(Play.Find<ReadyFrame>("Frame").enabled);
	}

	[Fact]
	public void ScrollAndSlideInMoveToTheirPlacesAfterTheirDelays()
	{
		Scene();
		// Although the slider was made at x 10, it is already at x 32 when the test first reads
		// it.
		Assert.Equal(new Vector3(32, 0, 0), Find("Slider").position);
		Host.Seconds(0.4f);
		Assert.Equal(new Vector3(0, 10, 0), Find("Scroller").position);
		Host.Seconds(5);
		// == is the engine's near-equality, whereas Assert.Equal would use the exact Equals.
		Assert.True(Find("Scroller").position == Vector3.zero);
		Assert.Equal(new Vector3(10, 0, 0), Find("Slider").position);
	}
}
