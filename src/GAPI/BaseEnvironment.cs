/*
 * Shared base for the environment classes; it stores the sign-in pathway that each one splices
 * into its sign-in URL.
 */
using System;
using UnityEngine;

namespace GAPI
{
	public abstract class BaseEnvironment
	{
		private string signInPathway = string.Empty;
		public BaseEnvironment( string pathway )
		{
			SignInPathway = pathway;
		}
		
		public string SignInPathway
		{
			get
			{
				return signInPathway;
			}
			set
			{
				// The value is lowercased and given a suffix: "MyGame" becomes "mygame/signin",
				// and a null value throws NullReferenceException.
				signInPathway = value.ToLower() + "/signin";
			}
		}
	}
}
