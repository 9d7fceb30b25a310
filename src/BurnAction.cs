using UnityEngine;
using System.Collections.Generic;

//Purpose of class: the Dalek burns (draws on) the floor tile it stands on; a reset puts the tiles back
public class BurnAction : Action
{
	private GameObject burnObject;
	private List<Renderer> burntTiles = new List<Renderer>();
	private List<Material> originalMaterials = new List<Material>();

	public BurnAction()
	{
	}

	public BurnAction(GameObject burnObject)
	{
		this.burnObject = burnObject;
	}

	public override void CompleteAction(GameObject target)
	{
		// A block loaded from XML has no burn object yet; the scene's one is used.
		if (burnObject == null)
			burnObject = GameObject.Find("BurnObject");

		Material originalMaterial;
		Renderer tile = target.GetComponent<Dalek>().Burn(burnObject, out originalMaterial);
		if (tile != null)
		{
			burntTiles.Add(tile);
			originalMaterials.Add(originalMaterial);
		}
	}

	/// <summary>
	/// Tiles are put back last burnt first, so a tile burnt twice ends with its first material.
	/// </summary>
	public override void ResetAction()
	{
		base.ResetAction();
		for (int i = burntTiles.Count - 1; i >= 0; i--)
		{
			if (burntTiles[i] != null)
				burntTiles[i].material = originalMaterials[i];
		}
		burntTiles.Clear();
		originalMaterials.Clear();
	}
}
