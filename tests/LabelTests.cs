/*
 * Builds small scenes to check three display components: LevelName, FPSCounter and ProgressBar.
 */
using UnityEngine;
using Xunit;

public class LabelTests
{
	[Fact]
	public void LevelNameShowsChapterAndLevelFromTheSceneName()
	{
		// In the scene name "x.2.5", the second and third dot-separated parts become the chapter
		// and the level.
		Play.Scene("x.2.5", () => Scenes.Add<LevelName>(Scenes.Text(Scenes.Make("Name", null, 0, 0, 0), string.Empty).gameObject));
		Assert.Equal("Chapter 2 Level 5", Play.Text("Name"));
	}

	[Fact]
	public void FPSCounterShowsTheFramesOfEachInterval()
	{
		Play.Scene("Fps", () =>
		{
			GameObject fps = Scenes.Make("Fps", null, 0, 0, 0);
			Scenes.Text(Scenes.Make("Count", fps.transform, 0, 0, 0), string.Empty);
			Scenes.Add<FPSCounter>(fps).interval = 0.5f;
		});
		Host.Frames(14);
		// No count is written until the 0.5 second interval closes. The test expects that on the
		// fifteenth frame, showing 16.
		Assert.Equal("", Play.Text("Count"));
		Host.Frames(1);
		Assert.Equal("16", Play.Text("Count"));
	}

	[Fact]
	public void TheProgressBarEasesToCompletedOfTarget()
	{
		Play.Scene("Progress", () =>
		{
			GameObject bar = Scenes.Make("Bar", null, 5, 0, 0);
			Scenes.Add<Renderer>(bar).size = new Vector3(10, 1, 0);
			Scenes.Add<tk2dClippedSprite>(bar);
			Scenes.Add<ProgressBar>(bar);
		});
		ProgressBar progress = Play.Find<ProgressBar>("Bar");
		// A bar 10 wide placed at x 5 starts at -5, moved left by its whole width.
		Assert.Equal(-5f, progress.transform.position.x);
		progress.Target = 4;
		progress.Completed = 2;
		Host.Seconds(4);
		// With 2 of 4 completed, the bar eases halfway, to x 0, and its clip rect x reaches 0.5.
		Assert.Equal(0f, progress.transform.position.x, 2);
		Assert.Equal(0.5f, Play.Find<tk2dClippedSprite>("Bar").ClipRect.x, 2);
	}
}
