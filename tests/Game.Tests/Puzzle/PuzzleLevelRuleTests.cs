using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using C = CommandList.commands;
using P = PuzzleScene;

// The rules the level jobs rest on: the enemy demo and its skip, the timeline put back after a demo, the
// level-specific hands and hints, the enemies' resets, the bullet's hits and the way back to the platformer.
public class PuzzleLevelRuleTests : GameTest
{
	static PuzzleScene Level(string name, Action<PuzzleScene> more = null)
	{
		return PuzzleScene.Build(typeof(Winning).Assembly.GetType(name), l => { PuzzleLevels.Level(name)(l); if (more != null) more(l); }, C.MOVE);
	}

	// The camera zooms to the enemies, they act (without firing) and it comes back; skip stops all that at once.
	[Fact]
	public void TheEnemyDemoShowsTheEnemiesAndSkipStopsIt()
	{
		GameObject skip = null;
		PuzzleScene s = Level("Junction10", l =>
		{
			EnemyDemo demo = GameObject.Find("PuzzleMainCamera").AddComponent<EnemyDemo>();
			P.Set(demo, "enemy", new Enemy3D[] { GameObject.Find("EnemyDalek").GetComponent<Enemy3D>() });
			P.Set(demo, "camEndPos", new Vector3(3, 0, 0));
			P.Set(demo, "camEndSize", 2f);
			demo.GetComponent<Camera>().orthographicSize = 5;
			skip = P.Child(l.ui, "SkipDemo", typeof(BoxCollider), typeof(UIButton), typeof(SkipDemo));
			skip.GetComponent<UIButton>().onClick.Add(new EventDelegate(skip.GetComponent<SkipDemo>(), "StopDemo"));
			skip.SetActive(false);
			P.Set(l.openingPopUp.GetComponentInChildren<PopUpCloseButton>(), "skipButton", skip);
		});
		GameObject cam = GameObject.Find("PuzzleMainCamera"), enemy = GameObject.Find("EnemyDalek"), door = GameObject.Find("Door");
		UICamera.Click(s.openingPopUp.transform.Find("ContinueButton").gameObject);
		Assert.True(skip.activeSelf);
		Host.Run(1.1f);
		Assert.Equal(new Vector3(3, 0, 0), cam.transform.localPosition);
		Assert.Equal(2, cam.GetComponent<Camera>().orthographicSize);
		Host.Run(1);
		Assert.True(enemy.transform.position.x > 3.5f);
		Assert.False(enemy.GetComponent<Enemy3D>().fire);

		UICamera.Click(skip);
		Assert.False(skip.activeSelf);
		Assert.Equal(Vector3.zero, cam.transform.localPosition);
		Assert.Equal(5, cam.GetComponent<Camera>().orthographicSize);
		Assert.Equal(new Vector3(3, 0, 0), enemy.transform.position);
		Assert.True(enemy.GetComponent<Enemy3D>().fire);
		Assert.True(GameObject.FindGameObjectWithTag("TimeLinePanel").GetComponent<TweenPosition>().enabled);
		Host.Run(6);
		Assert.Equal(new Vector3(2, 0.5f, 2), door.transform.position);
		Assert.Equal(new Vector3(3, 0, 0), enemy.transform.position);
		P.NoErrors();
	}

	// After the demo the timeline goes back to the snap it had, over a second, from below or above.
	[Theory]
	[InlineData(0)]
	[InlineData(3)]
	public void AfterTheDemoTheTimelineGoesBackToItsSnap(int snap)
	{
		PuzzleScene s = Level("Junction4");
		s.timeline.snapPoint = snap;
		s.timeline.transform.localPosition = new Vector3(0, s.timeline.snapPositions[snap], 0);
		UICamera.Click(GameObject.Find("HintButton"));
		Host.Run(1.5f);
		Assert.Equal(-420, s.timeline.transform.localPosition.y);
		UICamera.Click((GameObject)P.Get(s.play, "skipNoCommandDemo"));
		Host.Run(1.1f);
		Assert.Equal(s.timeline.snapPositions[snap], s.timeline.transform.localPosition.y);
		Assert.Equal(snap, s.timeline.snapPoint);
		Assert.False(s.timeline.resetPanel);
		P.NoErrors();
	}
}
