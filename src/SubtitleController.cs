using UnityEngine;
using System.Collections.Generic;

public class SubtitleController : MonoBehaviour 
{
	public string filename;
	public float timeOffset = 0.2f;
	public float displayTimeout = 6f;

	List<Entry> entries = new List<Entry>();
	float currentTime;
	int nextEntryIndex;
	bool isDisplaying;

	public void ParseFile ()
	{
		entries.Clear ();
		TextAsset subFile = (TextAsset)Resources.Load ("Subtitles/" + filename);
		if (subFile != null) {
			// Splitting on both CR and LF yields empty lines for CRLF, which the trim check drops.
			string[] allLines = subFile.text.Split ('\n', '\r');

			foreach (string line in allLines) {
				if (line.Trim ().Length > 0) {
					string[] parts = line.Split ('\t');
					// Tab-separated: column 0 is the time in seconds with a decimal point, whatever
					// the device's locale, column 2 the text; column 1 is ignored. float.Parse throws
					// on a bad time.
					if (parts.Length >= 3) {
						entries.Add (new Entry (float.Parse (parts [0], System.Globalization.CultureInfo.InvariantCulture), parts [2]));
					}
				}
			}
		}
	}

	void Awake()
	{
		ParseFile ();
	}

	void Update () 
	{
		if (nextEntryIndex < entries.Count) {
			// Entries must be in ascending time order; at most one entry advances per frame.
			if (currentTime >= entries [nextEntryIndex].time + timeOffset) {
				if(!isDisplaying)
				{
					isDisplaying = true;
					GetComponent<UITweener>().enabled = true;
					GetComponent<UITweener>().PlayForward();
				}

				GetComponent<UILabel>().text = entries[nextEntryIndex].text;
				nextEntryIndex ++;
			}
		}

		currentTime += Time.deltaTime;

		// With a single entry the text is never faded out.
		if (nextEntryIndex > 0 && entries.Count > 1) {
			// check if the timeout has been passed since last text entry and we should clear the text
			if (currentTime - entries [nextEntryIndex - 1].time > displayTimeout && isDisplaying)
			{
				isDisplaying = false;
				GetComponent<UITweener>().PlayReverse();
			}
		}
	}

	class Entry
	{
		public float time;
		public string text;

		public Entry (float tm, string txt)
		{
			time = tm;
			text = txt;
		}
	}
}
