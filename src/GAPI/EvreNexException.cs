/*
 * Exception type for SDK errors, with message constants for validation failures in highscores,
 * teams, paging, achievements, user storage, resources, STAF from and to addresses, and user
 * authentication. The constants are plain strings passed as the message through the string
 * constructor. The parameterless constructor leaves the base Exception message. Because they are
 * const, their values are copied into calling code at compile time, so changing one requires
 * recompiling any other assembly that uses it.
 */
using System;
using UnityEngine;

namespace GAPI
{
	public class EvreNexException : Exception
	{
		public const string HIGH_SCORE_INVALID = "Highscore value invalid";
		public const string GROUPING_SCORE_INVALID = "Grouping value invalid";
		public const string TEAM_SCORES_INVALID = "Team scores value invalid";
		public const string TEAM_GROUPINGS_INVALID = "Team groupings value invalid";
		public const string TEAM_NAME_INVALID = "Team name value invalid";
		public const string PAGE_NUMBER_INVALID = "Page number invalid";
		public const string HIGHSCORE_LIST_INVALID = "highscore list value invalid";
		public const string ACHIEVEMENT_NAME_INVALID = "achievement name value invalid";
		public const string ACHIEVEMENT_PROGRESS_INVALID = "achievement progress value invalid";
		public const string ACHIEVEMENT_SERVICE_INVALID = "achievement service name value invalid";
		public const string ACHIEVEMENT_SECRET_INVALID = "achievement service secret value invalid";
		public const string USERSTORAGE_DATA_INVALID = "user storage data value invalid";
		public const string RESOURCE_DATA_INVALID = "resource data value invalid";
		public const string RESOURCE_ID_OR_NAME_NOT_SET = "resource id or name not set";
		public const string STAF_FROM_EMAIL_INVALID = "staf from email invalid";
		public const string STAF_TO_EMAIL_INVALID = "staf to email invalid";
		public const string USER_AUTHENTICATION_ERROR = "error authenticating user";
		
		public EvreNexException()
		{
			
		}
		
		public EvreNexException(String message) : base(message)
		{
		}
	}
}
