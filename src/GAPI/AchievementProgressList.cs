/*
 * Collects a batch of achievement progress entries and turns them into one request payload.
 * AddEntry fills the entries list. GetPayload then stamps the current UTC time, flattens the
 * unlockable names and progress values into pipe-joined strings, and adds a SHA-1 checksum over
 * those values plus the service name and secret read from EvreNex.service.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GAPI
{
	public class AchievementProgressList
	{
		public List<AchievementProgress> entries;
		public bool overrideTimestamp;
		
		public AchievementProgressList()
		{
			entries = new List<AchievementProgress>();
		}
		
		public bool Validate()
		{
			return true;
		}
		
		public Dictionary<string, object> GetPayload()
		{
			Dictionary<string, object> payload = new Dictionary<string, object>{
				{"timestamp", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ")},
				{"unlockableNames", GetUnlockableNames()},
				{"progress", GetProgress()}
			};
			
			// The checksum is added after the other three keys because GetChecksum reads them back
			// out of this same dictionary.
			payload["checksum"] = GetChecksum( payload );
			
			return payload;
		}
		
		public string GetURITail()
		{
			return "update";
		}
		
		public void AddEntry(AchievementProgress achievementProgress)
		{
			entries.Add(achievementProgress);
		}
		
		public string GetUnlockableNames()
		{
			List<string> ids = new List<string>();
			foreach(AchievementProgress achievementProgress in entries)
			{
				ids.Add(achievementProgress.unlockableId);
			}
			
			// Entries keep their order, so names and progress line up by position. For example,
			// entries ("a", 0.5) and ("b", 1) give "a|b" here and "0.5|1" from GetProgress, and an
			// empty list gives empty strings.
			return string.Join("|", ids.ToArray());
		}
		
		public string GetProgress()
		{
			List<string> progress = new List<string>();
			foreach(AchievementProgress achievementProgress in entries)
			{
				progress.Add(achievementProgress.progress.ToString());
			}
			
			return string.Join("|", progress.ToArray());
		}
		
		public string GetChecksum(Dictionary<string, object> payload)
		{
			// The hash input order is name, secret, progress, timestamp, names, which differs from
			// the key order in the payload. Any change to this order changes the sum.
			string checksumString = EvreNex.service.name + EvreNex.service.secret + (string)payload["progress"] + (string)payload["timestamp"] + (string)payload["unlockableNames"];
			return Encryption.SHA1Sum(checksumString);
		}
	}
}
