using System.Linq;
using UnityEngine;
using Xunit;

namespace Menus;

public class LevelSelectTests : MenuTest
{
	UILevelSelectionScrollView view;
	UILevelSelectionButton[] buttons = new UILevelSelectionButton[12];
	UILevelDescriptionBar bar;
	GameObject left, right;

	// The LevelSelect scene: a clipped 800 x 400 scroll view with a grid and three pages of four level buttons,
	// the page arrows, the blocker over page 3, the description bar with its stars and play button, and the
	// loading screen the play button shows.
	void Scene()
	{
		Menu.Scene("LevelSelect", () =>
		{
			UIPanel panel = Menu.ScrollView("ScrollView", 800);
			view = panel.gameObject.AddComponent<UILevelSelectionScrollView>();
			view.blockerTween = Menu.Add<TweenAlpha>("Blocker");
			view.blockerTween.gameObject.AddComponent<UIWidget>().alpha = 0;
			view.blockerTween.from = 0;
			view.blockerTween.enabled = false;
			view.selectionManager = Menu.Add<UILevelSelectionManager>("Manager");
			view.selectionManager.buttons = buttons;
			view.pages = new UIWidget[3];
			for (int p = 0; p < 3; p++) view.pages[p] = Menu.Add<UIWidget>("Page" + p, panel.transform);
			for (int i = 0; i < 12; i++)
			{
				UILevelSelectionButton b = Menu.Add<UILevelSelectionButton>("Level" + (i + 1), view.pages[i / 4].transform);
				b.levelIndex = i + 1;
				b.selectionMarker = Menu.Obj("Marker", b.transform);
				b.selectionMarker.SetActive(false);
				b.lockedSprite = Menu.Obj("Lock", b.transform);
				b.numberLabel = Menu.Label("Number", Menu.Obj("NumberGroup", b.transform).transform);
				b.buttonManager = view.selectionManager;
				b.clickSound = Menu.Clip("level" + (i + 1));
				buttons[i] = b;
			}
			bar = Menu.Add<UILevelDescriptionBar>("DescriptionBar");
			view.selectionManager.levelDescriptionBar = bar;
			bar.levelTitleLabel = Menu.Label("Title", bar.transform);
			bar.levelDescriptionLabel = Menu.Label("Description", bar.transform);
			bar.starContainer = Menu.Stars(bar.transform);
			UIPlayLevelButton play = Menu.Add<UIPlayLevelButton>("Play", bar.transform);
			play.descriptionBar = bar;
			play.click = Menu.Clip("click");
			play.loadingScreen = Menu.LoadingScreen();
			bar.playButton = play.gameObject;
			left = Arrow("Left", UIScrollViewButton.UIScrollViewButtonDirection.left, panel);
			right = Arrow("Right", UIScrollViewButton.UIScrollViewButtonDirection.right, panel);
		});
		Host.LoadScene("LevelSelect");
	}

	GameObject Arrow(string name, UIScrollViewButton.UIScrollViewButtonDirection direction, UIPanel panel)
	{
		UIScrollViewButton arrow = Menu.Arrow(name, direction, panel);
		arrow.levelSelection = view;
		return arrow.gameObject;
	}

	bool Open(int level)
	{
		return buttons[level - 1].numberLabel.transform.parent.gameObject.activeSelf && !buttons[level - 1].lockedSprite.activeSelf;
	}

	int Marked()
	{
		return buttons.Where(b => b.selectionMarker.activeSelf).Select(b => b.levelIndex).SingleOrDefault();
	}

	// With progress 3 saved, levels 1-3 are open and the rest locked; on a first visit level 1 is shown; a
	// pressed level speaks its name and shows its best stars; the arrows page (a locked level has no play button)
	// and Play starts the chosen level behind the loading screen.
	[Fact]
	public void TheLevelSelectLocksPagesShowsTheChosenLevelAndPlaysIt()
	{
		Menu.Gapi("currentLevelProgress:3,bestScoreFor_Platformer2:20");
		Menu.Scenes("Platformer2");
		Scene();
		Host.Run(1.2f);
		Assert.Equal(new[] { true, true, true, false, false }, Enumerable.Range(1, 5).Select(Open));
		Assert.Equal(1, Marked());
		Assert.Equal("Level 1", bar.levelTitleLabel.text);
		UICamera.Click(buttons[1].gameObject);
		Host.Run(1);
		Assert.Equal(2, Marked());
		Assert.Equal(new[] { "level1", "level2" }, Played.Where(c => c.StartsWith("level")));
		Assert.Equal(new[] { "Level 2", "Platformer level 2." }, new[] { bar.levelTitleLabel.text, bar.levelDescriptionLabel.text });
		Assert.Equal(new[] { 1f, 1f, 0f }, Menu.Fill(bar.starContainer));
		Assert.True(bar.playButton.activeSelf);
		UICamera.Click(right);
		Host.Run(1);
		Assert.Equal(1, view.currentlyDisplayed);
		Assert.Equal(-800f, view.transform.localPosition.x, 0);
		Assert.Equal(5, Marked());
		Assert.False(bar.playButton.activeSelf);
		UICamera.Click(left);
		UICamera.Click(buttons[1].gameObject);
		UICamera.Click(bar.playButton);
		Assert.True(bar.playButton.GetComponent<UIPlayLevelButton>().loadingScreen.gameObject.activeSelf);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Platformer2", 1));
		Assert.Empty(Host.Errors);
	}

	// The level shown first: the next level after the one just played, the furthest reached from the main menu
	// (else level 1, as on a first visit).
	[Theory]
	[InlineData("Platformer5", 6, 1)]
	[InlineData("MainMenu", 4, 0)]
	public void TheFirstLevelShownFollowsTheSceneBefore(string previousScene, int level, int page)
	{
		Menu.Gapi("currentLevelProgress:4");
		PRIROZA.GAPI_Center.data.previousScene = previousScene;
		Scene();
		Host.Run(1.2f);
		Assert.Equal(level, Marked());
		Assert.Equal(page, view.currentlyDisplayed);
		Assert.Empty(Host.Errors);
	}

	// Open levels: up to the saved progress with the data service up, levels 1-7 without it; never above
	// the list's maxLevel (8).
	[Theory]
	[InlineData("currentLevelProgress:12", 8)]
	[InlineData(null, 7)]
	public void LevelsOpenUpToTheProgressAndNeverAboveMaxLevel(string saved, int lastOpen)
	{
		if (saved != null) Menu.Gapi(saved);
		Scene();
		Host.Step();
		Assert.Equal(lastOpen, Enumerable.Range(1, 12).Last(Open));
		Assert.Equal(lastOpen, Enumerable.Range(1, 12).Count(Open));
	}

	// The arrows stop at the ends (greyed out), and the last page, above maxLevel 8, is covered by the blocker.
	[Fact]
	public void TheArrowsStopAtTheEndsAndTheLastPageIsBlocked()
	{
		Menu.Gapi();
		Scene();
		Host.Run(1.2f);
		Assert.False(left.GetComponent<UIButton>().enabled);
		Assert.Equal(0.5f, left.GetComponent<UISprite>().alpha);
		UICamera.Click(right);
		UICamera.Click(right);
		UICamera.Click(right);
		Host.Run(1.1f);
		Assert.Equal(2, view.currentlyDisplayed);
		Assert.False(right.GetComponent<UIButton>().enabled);
		Assert.True(left.GetComponent<UIButton>().enabled);
		Assert.Equal(1f, view.blockerTween.GetComponent<UIWidget>().alpha);
		UICamera.Click(left);
		Host.Run(1.1f);
		Assert.Equal(0f, view.blockerTween.GetComponent<UIWidget>().alpha);
	}

	// In a level the title label names the loaded level; map circles join up with a line; progress-based
	// objects show once the progress passes their level.
	[Fact]
	public void TheTitleLabelCircleLinesAndProgressObjectsFollowTheLevels()
	{
		Menu.Gapi("currentLevelProgress:3");
		UILabel title = null;
		UISprite reached = null, ahead = null;
		UIWidget circle = null;
		Menu.Scene("Platformer3", () =>
		{
			title = Menu.Label("Title", null, "LEVEL");
			title.gameObject.AddComponent<UI_LevelTitleLabel>();
			reached = Menu.Add<UISprite>("Reached");
			reached.gameObject.AddComponent<UI_LevelBasedObject>().requiredLevel = 2;
			ahead = Menu.Add<UISprite>("Ahead");
			ahead.gameObject.AddComponent<UI_LevelBasedObject>().requiredLevel = 3;
			GameObject map = Menu.Obj("Map");
			circle = Menu.Add<UIWidget>("Circle1", map.transform);
			circle.width = 50;
			UI_LevelSelectionCircle link = circle.gameObject.AddComponent<UI_LevelSelectionCircle>();
			link.targetGameObject = Menu.Obj("Circle2", map.transform);
			link.targetGameObject.transform.localPosition = new Vector3(300, -400, 0);
			link.linePrefab = GameObject.CreatePrefab("Line");
			link.linePrefab.AddComponent<UIWidget>();
		});
		Host.LoadScene("Platformer3");
		Host.Run(0.5f);
		Assert.Equal("Level 3", title.text);
		Assert.Equal(new[] { 1f, 0f }, new[] { reached.alpha, ahead.alpha });
		Assert.Null(GameObject.Find("Line(Clone)"));
		Host.Run(0.2f);
		GameObject line = GameObject.Find("Line(Clone)");
		Assert.Equal(450, line.GetComponent<UIWidget>().width);
		Assert.Equal(new Vector3(150, -200, 0), line.transform.localPosition);
		Assert.Equal(-53.13f, line.transform.eulerAngles.z - 360, 1);
	}
}

public class ArtronTests : MenuTest
{
	// The collected artron total is shown, objects reveal at their artron threshold and the next rank's
	// threshold is named, all from GC_Data.
	[Fact]
	public void ArtronDisplaysFollowTheSavedTotal()
	{
		Menu.Gapi("TotalArtronCollected:120");
		UILabel total = null, next = null;
		UISprite bronze = null, silver = null;
		Host.Build(() =>
		{
			total = Menu.Add<UILabel>("Total");
			total.gameObject.AddComponent<UI_ArtronTotal>();
			next = Menu.Add<UILabel>("Next");
			next.gameObject.AddComponent<UI_NextArtronRequired>();
			bronze = Menu.Add<UISprite>("Bronze");
			bronze.gameObject.AddComponent<UI_ArtronBasedObject>().requiredArtron = 100;
			silver = Menu.Add<UISprite>("Silver");
			silver.gameObject.AddComponent<UI_ArtronBasedObject>().requiredArtron = 200;
		});
		Host.Step();
		Assert.Equal(new[] { "120", "200" }, new[] { total.text, next.text });
		Assert.Equal(new[] { 1f, 0f }, new[] { bronze.alpha, silver.alpha });
	}

	[Theory]
	[InlineData(0, "50")]
	[InlineData(50, "100")]
	[InlineData(499, "500")]
	[InlineData(999, "1000")]
	[InlineData(1000, "ALL")]
	public void TheNextThresholdIsTheFirstRankAboveTheTotal(int artron, string shown)
	{
		Menu.Gapi("TotalArtronCollected:" + artron);
		UILabel next = null;
		Host.Build(() =>
		{
			next = Menu.Label("Next", null, "ALL");
			next.gameObject.AddComponent<UI_NextArtronRequired>();
		});
		Host.Step();
		Assert.Equal(shown, next.text);
	}

	// The ranks, practice and upgrades grids widen their cells with the screen from a 4:3 base (16:9: x4/3).
	[Fact]
	public void GridCellsWidenWithTheScreen()
	{
		Screen.width = 1920;
		Screen.height = 1080;
		UIGrid ranks = null, practice = null, upgrades = null;
		Host.Build(() =>
		{
			ranks = Menu.Add<UIGrid>("Ranks");
			ranks.gameObject.AddComponent<UI_DalekRanksPositionSetter>();
			Menu.Obj("Rank2", ranks.transform);
			Menu.Obj("Rank1", ranks.transform);
			practice = Menu.Add<UIGrid>("Practice");
			practice.gameObject.AddComponent<UI_TardisPracticePositionSetter>();
			upgrades = Menu.Add<UIGrid>("Upgrades");
			upgrades.gameObject.AddComponent<UI_UpgradesTableSetter>();
		});
		Host.Step();
		Assert.Equal(new[] { 369.3f, 909.3f, 682.7f }, new[] { ranks.cellWidth, practice.cellWidth, upgrades.cellWidth }.Select(w => (float)System.Math.Round(w, 1)));
		Assert.Equal(369.3f, ranks.transform.GetChild(1).localPosition.x, 1);
	}
}
