/*
 * Writes the total Artron collected into the label once, at Start.
 */
using System;

using UnityEngine;

public class UI_ArtronTotal : MonoBehaviour
{
	void Start ()
	{	
		GetComponent<UILabel> ().text = System.String.Empty + PRIROZA.GC_Data.TotalArtronCollected();
	}
	
	void Update ()
	{
	
	}
}
