/*
 * Drives the achievements screen, its page dots, page arrow, unseen-count badge and menu buttons
 * against the service that OnlineTest starts. BuildScreen and BuildBadge assemble the prefabs and
 * scene objects in code, and Row locates an achievement's row through the order of the service's
 * achievement list. The tests check that the pages are filled and show progress, that new unlocks
 * animate once (with the animated flag kept through GC_Data across visits), and that paging is
 * held back while an animation runs.
 */
using System.Linq;
using PRIROZA;
using UnityEngine;
using static Menus.Menu;
using Xunit;

public class AchievementScreenTests : OnlineTest
{
	/// <summary>
	/// These are assigned inside the Host.Build callbacks, so they hold nothing until BuildScreen
	/// or BuildBadge has run.
	/// </summary>
	UI_AchievementScrollView screen;
	UI_AchievementPageControl dots;
	UISprite badge;

	// The AchievementsAndProgress scene: the scroll view with its grid and first page, the row and dot prefabs,
	// the page dots.
	void BuildScreen()
	{
		Host.Build(() =>
		{
			// The row prefab's progress bar is a panel clipped to a 20 x 200 region, and its
			// padlock tween starts disabled so that Turning reads false until an unlock animation
			// enables it.
			GameObject row = GameObject.CreatePrefab("AchievementRow");
			row.AddComponent<UIWidget>().width = 250;
			UI_AchievementObject item = row.AddComponent<UI_AchievementObject>();
			item.titleLabel = Add<UILabel>("Title", row.transform);
			item.descriptionLabel = Add<UILabel>("Description", row.transform);
			item.debugProgressLabel = Add<UILabel>("Progress", row.transform);
			item.progressSlider = Add<UIPanel>("Bar", row.transform);
			// At 50% the test expects this region to become (0, -50, 20, 100): the height is
			// halved and the centre drops by 50, so the bottom edge stays at -100.
			item.progressSlider.baseClipRegion = new Vector4(0, 0, 20, 200);
			item.lockPanel = new GameObject("Lock");
			item.lockPanel.transform.parent = row.transform;
			Add<TweenRotation>("Padlock", item.lockPanel.transform).enabled = false;

			// The 600 wide clip region fits the -2400 x offset the arrow test expects on page 4 (4
			// × 600).
			GameObject root = new GameObject("Achievements");
			root.AddComponent<UIPanel>().clipping = UIDrawCall.Clipping.SoftClip;
			root.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, 600, 400);
			root.AddComponent<UIScrollView>();
			root.AddComponent<UICenterOnChild>();
			Add<UIGrid>("Grid", root.transform);
			UIWidget page = Add<UIWidget>("Page", root.transform);
			page.height = 400;
			Add<UITable>("Table", page.transform).columns = 2;
			screen = root.AddComponent<UI_AchievementScrollView>();
			screen.achievementPrefab = row;
			screen.firstPage = page.gameObject;

			// Each page dot is a toggle whose marker button points back at the scroll view, so
			// clicking it asks the screen for that page.
			GameObject dot = GameObject.CreatePrefab("PageDot");
			dot.AddComponent<UIToggle>();
			dot.AddComponent<UI_PageMarkerButton>().achievementScroll = screen;
			dots = new GameObject("PageDots").AddComponent<UI_AchievementPageControl>();
			dots.gameObject.AddComponent<UIGrid>();
			dots.pageControlObject = dot;
			dots.scrollView = screen;
		});
	}

	void BuildBadge()
	{
		Host.Build(() =>
		{
			badge = new GameObject("Badge").AddComponent<UISprite>();
			badge.gameObject.AddComponent<UI_AchievementNotification>();
			Add<UILabel>("Count", badge.transform);
		});
	}

	UI_AchievementObject Row(string id)
	{
		// Maps a list index to six rows per page: index 13 gives page 2, child 1. This assumes the
		// pages are filled in list order.
		int index = GAPI_Center.achievements.achievementList.FindIndex(a => a.unlockableId == id);
		return screen.pages[index / 6].GetComponentInChildren<UITable>().transform.GetChild(index % 6).GetComponent<UI_AchievementObject>();
	}

	static bool Turning(UI_AchievementObject row)
	{
		return row.lockPanel.GetComponentInChildren<TweenRotation>().enabled;
	}

	[Fact]
	public void PagesShowEveryAchievementWithProgress_NewUnlocksAnimateOnce_TheBadgeCountsUnseenOnes()
	{
		// Progress is stored before the service starts, so the start-up checks read 52103 as
		// complete and 52104 as half done.
		PlayerPrefs.SetFloat("52103_progress", 100);
		PlayerPrefs.SetFloat("52104_progress", 50);
		StartService();
		BuildBadge();
		Host.Run(1.1f);
		Assert.Equal(1f, badge.alpha);
		Assert.Equal("2", badge.GetComponentInChildren<UILabel>().text);
		BuildScreen();
		Host.Run(0.3f);
		// 49 rows at six per page need 9 pages, with the last page holding one row.
		Assert.Equal(9, screen.pages.Length);
		Assert.Equal(49, screen.pages.Sum(p => p.GetComponentInChildren<UITable>().transform.childCount));
		Assert.Equal("Achievement 52151: Nest Maker\n", Row("52151").descriptionLabel.text);
		Assert.Equal("Sonic Pulse", Row("52104").titleLabel.text);
		Assert.Equal("50%", Row("52104").debugProgressLabel.text);
		Assert.Equal(new Vector4(0, -50, 20, 100), Row("52104").progressSlider.baseClipRegion);
		// Pages 0 and 5 are expected to animate, and both unlocked ids are already marked as
		// animated, which is what lets a later visit skip the animation.
		Assert.Equal(new[] { 0, 5 }, screen.pagesToAnimate);
		Assert.True(GC_Data.HasAnimatedAchievementWithID("52103") && GC_Data.HasAnimatedAchievementWithID("52136"));
		Assert.Equal(9, dots.GetComponentsInChildren<UIToggle>().Count());
		Assert.True(dots.GetComponentsInChildren<UIToggle>()[0].value);

		// The two animations are staggered: after 1.9 s only 52103's padlock turns, and 5 s later
		// 52136's turns, with the screen and its dot on page 5.
		Host.Run(1.9f);
		Assert.True(Turning(Row("52103")));
		Assert.False(Turning(Row("52136")));
		Host.Run(5);
		Assert.True(Turning(Row("52136")));
		Assert.Equal(5, screen.currentlyDisplayed);
		Assert.True(dots.GetComponentsInChildren<UIToggle>()[5].value);
		Host.Run(5);
		Assert.False(screen.IsAnimating());
		Assert.Equal(0f, badge.alpha);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ASecondVisit_ShowsUnlockedOnesWithoutAnimation_AndTheDotsMoveThePages()
	{
		StartService();
		// Marking 52136 as animated before the screen is built makes it appear already open and
		// leaves nothing to animate.
		GC_Data.SetHasAnimatedAchievementWithID("52136", 1);
		BuildScreen();
		Host.Run(1.5f);
		Assert.False(Row("52136").lockPanel.activeSelf);
		Assert.True(Row("52104").lockPanel.activeSelf);
		Assert.False(screen.IsAnimating());

		UICamera.Click(dots.GetComponentsInChildren<UI_PageMarkerButton>()[3].gameObject);
		Host.Step();
		Assert.Equal(3, screen.currentlyDisplayed);
		Assert.True(dots.GetComponentsInChildren<UIToggle>()[3].value);
		Assert.False(dots.GetComponentsInChildren<UIToggle>()[0].value);
	}

	// The page dots and the page arrow do nothing while the screen shows a newly won achievement (the first visit
	// centres on the page of the always-won Key finder for 4 s), then page it.
	[Fact]
	public void PageDotsAndArrowsWaitForTheAnimation()
	{
		StartService();
		BuildScreen();
		GameObject arrow = null;
		Host.Build(() =>
		{
			UIScrollViewButton next = Arrow("Next", UIScrollViewButton.UIScrollViewButtonDirection.right, screen.GetComponent<UIPanel>());
			next.achievementScrollView = screen;
			arrow = next.gameObject;
		});
		Host.Run(0.3f);
		GameObject dot = dots.GetComponentsInChildren<UI_PageMarkerButton>()[3].gameObject;
		// While an animation runs, the arrow's button is disabled and a dot click leaves the
		// displayed page unchanged.
		Assert.True(screen.IsAnimating());
		Assert.False(arrow.GetComponent<UIButton>().enabled);
		int animated = screen.currentlyDisplayed;
		UICamera.Click(dot);
		Assert.Equal(animated, screen.currentlyDisplayed);
		Host.Run(4);
		Assert.True(arrow.GetComponent<UIButton>().enabled);
		UICamera.Click(dot);
		Assert.Equal(3, screen.currentlyDisplayed);
		UICamera.Click(arrow);
		Host.Run(1.5f);
		Assert.Equal(4, screen.currentlyDisplayed);
		Assert.Equal(-2400f, screen.transform.localPosition.x, 0);
	}

	[Theory]
	[InlineData(true, "ACHIEVEMENTS")]
	[InlineData(false, "Loading ...")]
	public void TheAchievementsButtons_OpenTheScreenWhenItCanBeLoaded(bool available, string label)
	{
		StartService();
		GameObject additive = null, menu = null;
		Host.Build(() =>
		{
			additive = new GameObject("AchievementsButton");
			additive.AddComponent<UI_AchievementsAdditiveButton>();
			Add<UILabel>("Label", additive.transform);
			menu = new GameObject("MenuAchievements");
			menu.AddComponent<UI_MainMenuAchievementButton>();
		});
		// The additive button requests AchievementsAndProgress only when that scene is registered;
		// otherwise its label reads "Loading ..." and no request is made.
		Host.RegisterScene(0, "MainMenu", () => { });
		if (available) Host.RegisterScene(1, "AchievementsAndProgress", () => { });
		UICamera.Click(additive);
		Host.Step();
		Assert.Equal(label, additive.GetComponentInChildren<UILabel>().text);
		Assert.Equal(available ? new[] { "AchievementsAndProgress" } : new string[0], Host.LevelRequests);
		if (available)
		{
			UICamera.Click(menu);
			Host.Step();
			Assert.Equal(1, Application.loadedLevel);
		}
	}
}
