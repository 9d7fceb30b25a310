/*
 * Builds a paged view of achievements with six per page. Start refreshes progress and defers
 * PopulateView by 0.1 s. PopulateView clones the first page as needed, fills each page with
 * achievement prefabs and lays the pages side by side in a grid. A completed achievement with no
 * stored animated flag queues its page in pagesToAnimate. AnimatePageIfNeeded then centres each
 * queued page in turn, five seconds apart, and broadcasts a finished message when the queue
 * empties. OnDragFinished snaps to the nearest page after a drag, CenterOn jumps to a given page,
 * and both keep currentlyDisplayed in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_AchievementScrollView : MonoBehaviour
{
	public GameObject achievementPrefab;
	public GameObject firstPage;
	/// <summary>
	/// Filled by PopulateView: index 0 is firstPage itself and the rest are clones of it.
	/// </summary>
	public UIWidget[] pages;

	/// <summary>
	/// Index into pages of the page most recently centred.
	/// </summary>
	public int currentlyDisplayed = 0;
	/// <summary>
	/// Page indices holding newly completed achievements, in the order first found; the entry at
	/// index 0 is the page being shown.
	/// </summary>
	public List<int> pagesToAnimate;

	// Use this for initialization
	void Start ()
	{
		// Invoke delays run on scaled time, so a timeScale of 0 would stop PopulateView and the
		// page animation chain from ever firing.
		Time.timeScale = 1;
		PRIROZA.GAPI_Center.achievements.CheckAchievementsProgress ();

		// PopulateView runs 0.1 s later, so the list created below already exists when it fills
		// it.
		Invoke ("PopulateView", 0.1f);

		pagesToAnimate = new List<int> ();

		// Each drag ends by snapping to the closest page.
		gameObject.GetComponent<UIScrollView> ().onDragFinished += OnDragFinished;
	}

	void PopulateView ()
	{
		// Rounded up: 13 achievements give 3 pages, the last holding 1.
		int count = (PRIROZA.GAPI_Center.achievements.achievementList.Count + 5) / 6;

		pages = new UIWidget[count];
		pages [0] = firstPage.GetComponent<UIWidget> ();
		// The first page is made as wide as the panel, so one page fills the visible area.
		pages [0].width = (int)GetComponent<UIPanel> ().width;

		if (count > 1) {
			// The clones start outside the scroll view; the loop further down moves each one into
			// the grid.
			for (int i = 1; i<pages.Length; ++i) {
				GameObject page = (GameObject)GameObject.Instantiate (firstPage);
				pages [i] = page.GetComponent<UIWidget> ();
			}
		}

		// Grid cells match the page size, so Reposition places pages edge to edge at one view
		// width apart.
		GetComponentInChildren<UIGrid> ().cellWidth = pages [0].width;
		GetComponentInChildren<UIGrid> ().cellHeight = pages [0].height;

		Debug.Log ("Achievements count : " + PRIROZA.GAPI_Center.achievements.achievementList.Count); 

		for (int i=0; i<pages.Length; ++i) {	
			pages [i].gameObject.transform.localScale = Vector3.one;
			// Moves each page's first child to x = -width/2 (for example -320 on a 640-wide page)
			// and keeps its y.
			pages [i].transform.GetChild (0).transform.localPosition = new Vector2 (pages [i].width * -0.5f, pages [i].transform.GetChild (0).transform.localPosition.y);
		}

		for (int i=0; i<pages.Length; ++i) {
	
			// Slots j = 0 to 5 map to list index i*6+j; on the last page they stop at the end of
			// the list.
			for (int j=0; j<6; ++j) {
								
				if (i * 6 + j < PRIROZA.GAPI_Center.achievements.achievementList.Count) {					
		
					GameObject achievement = (GameObject)(GameObject.Instantiate (achievementPrefab));
					float width = achievement.GetComponent<UIWidget> ().width;
					// Spacing is set for two achievements per row: a 640-wide page and 200-wide
					// achievements give (640 - 400) / 4 = 60 of horizontal padding.
					pages [i].GetComponentInChildren<UITable> ().padding.x = (pages [i].width - width * 2.0f) / 4.0f;
					pages [i].GetComponentInChildren<UITable> ().padding.y = 1;

					achievement.transform.parent = pages [i].GetComponentInChildren<UITable> ().transform;

					achievement.transform.localScale = Vector3.one;

					int index = i * 6 + j;

					GAPI.Achievement ach = PRIROZA.GAPI_Center.achievements.achievementList [index];
			
					achievement.GetComponent<UI_AchievementObject> ().titleLabel.text = ach.title;
					achievement.GetComponent<UI_AchievementObject> ().descriptionLabel.text = ach.description + "\n";
					// The progress value is truncated to an integer, so 99.7 shows as 99%.
					achievement.GetComponent<UI_AchievementObject> ().debugProgressLabel.text = "" + (int)ach.progress + "%";
					UIPanel slider = achievement.GetComponent<UI_AchievementObject> ().progressSlider;
					float maxWidth = slider.baseClipRegion.w;
					// The visible size is clamped to between 1 and the full size: with a full size
					// of 200 and progress 30, it is 60.
					float desiredWidth = Mathf.Clamp (maxWidth * (ach.progress / 100), 1, maxWidth);
					// baseClipRegion holds centre x, centre y, width and height. With 200 full and
					// 60 visible, the centre y is -100 + 30 = -70, so the strip keeps its bottom
					// edge at -100 and grows upward.
					slider.baseClipRegion = new Vector4 (slider.baseClipRegion.x, maxWidth / -2 + desiredWidth / 2, slider.baseClipRegion.z, desiredWidth);

					if (ach.progress >= 100) {

						// An achievement already animated on an earlier visit shows as unlocked
						// straight away.
						if (PRIROZA.GC_Data.HasAnimatedAchievementWithID (PRIROZA.GAPI_Center.achievements.achievementList [index].unlockableId)) {
							achievement.GetComponent<UI_AchievementObject> ().SetLock (false, false, 0);
						} else {

							// Each page is queued once, however many of its achievements
							// completed.
							if (!pagesToAnimate.Contains (i)) {
								pagesToAnimate.Add (i);
							}
	
							// The third argument steps by 5 with the page's queue position: 2 on
							// the first queued page, 7 on the second and 12 on the third. This is
							// the same 5-second step AnimatePageIfNeeded uses.
							achievement.GetComponent<UI_AchievementObject> ().SetLock (false, true, 2 + (pagesToAnimate.Count - 1) * 5);

							// The flag is stored at once, so later visits take the branch above
							// and the animation plays only once.
							PRIROZA.GC_Data.SetHasAnimatedAchievementWithID (PRIROZA.GAPI_Center.achievements.achievementList [index].unlockableId, 1);

						}

					} else {
						achievement.GetComponent<UI_AchievementObject> ().SetLock (true, false, 0);
					}

				}
			}

			// Each table is laid out only after all its achievements are added.
			pages [i].GetComponentInChildren<UITable> ().Reposition ();


			if (i >= 0) {
				// Each page is moved under the grid with y set to 0 and given firstPage's scale.
				pages [i].transform.parent = GetComponentInChildren<UIGrid> ().transform;
				pages [i].transform.localPosition = new Vector2 (pages [i].transform.localPosition.x, 0);
				pages [i].transform.localScale = firstPage.transform.localScale;
			}
		}

		GetComponentInChildren<UIGrid> ().Reposition ();
		// The view starts on the first page; AnimatePageIfNeeded may recentre it straight away.
		GetComponent<UICenterOnChild> ().CenterOn (pages [0].transform);

		AnimatePageIfNeeded ();
	}

	/// <summary>
	/// Centres the page at the front of the queue. At 4 s it removes that page and at 5 s it calls
	/// itself again. With a queue of pages 0 and 2, page 0 shows at t, page 2 at t+5 and the
	/// finished message goes out at t+10.
	/// </summary>
	void AnimatePageIfNeeded ()
	{
		if (pagesToAnimate.Count > 0) {
			GetComponent<UICenterOnChild> ().CenterOn (pages [pagesToAnimate [0]].transform);
			currentlyDisplayed = pagesToAnimate [0];
			Invoke ("RemoveLastPageFromPagesToAnimate", 4);
			Invoke ("AnimatePageIfNeeded", 5);

		} else {
			Messenger.Broadcast (UIMessages.UI_ACHIEVEMENTS_FINISHED_ANIMATING, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	void RemoveLastPageFromPagesToAnimate ()
	{
		// Removes the front entry, which is the page that was just shown.
		pagesToAnimate.RemoveAt (0);
	}

	public bool IsAnimating ()
	{
		// Page marker buttons check this to ignore taps while queued pages are still being shown.
		return pagesToAnimate.Count > 0;
	}

	void OnDragFinished ()
	{

		// Every page closer than the best so far calls CenterOn, so the last call made is for the
		// nearest page.
		float bestDistance = float.PositiveInfinity;
		
		// The grid's negated offset minus this object's x gives the scrolled position in page
		// coordinates. With pages at 0, 640 and 1280 and the grid at -700, it gives 700, so page 1
		// wins at a distance of 60.
		float referenceX = -GetComponentInChildren<UIGrid> ().gameObject.transform.localPosition.x - transform.localPosition.x;

		for (int i = 0; i<pages.Length; ++i) {
			if (Mathf.Abs (referenceX - pages [i].gameObject.transform.localPosition.x) < bestDistance) {
				bestDistance = Mathf.Abs (referenceX - pages [i].gameObject.transform.localPosition.x);
				GetComponent<UICenterOnChild> ().CenterOn (pages [i].transform);
				currentlyDisplayed = i;
			}
		}
	}

	public void CenterOn (int p_center)
	{
		// p_center is an index into pages.
		GetComponent<UICenterOnChild> ().CenterOn (pages [p_center].transform);
		currentlyDisplayed = p_center;
	}
}
