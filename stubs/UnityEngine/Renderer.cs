// Stand-in for the Unity engine: Renderer, the base of the components that draw an object. Nothing is drawn: it
// keeps the enabled flag, the materials and the sorting values scripts set and read. Reading material (or
// materials) gives the renderer its own copy of a shared material, once, as Unity does. Sorting layer names map to
// ids in the order they are first used ("Default" is 0).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		static readonly List<string> sortingLayerNames = new List<string> { "Default" };

		Material[] shared = new Material[0];
		[NonSerialized] List<Material> instances = new List<Material>();

		public bool enabled = true;
		public int sortingLayerID;
		public int sortingOrder;

		public string sortingLayerName
		{
			get { return sortingLayerID >= 0 && sortingLayerID < sortingLayerNames.Count ? sortingLayerNames[sortingLayerID] : ""; }
			set
			{
				string layer = value ?? "Default";
				int id = sortingLayerNames.IndexOf(layer);
				if (id < 0)
				{
					id = sortingLayerNames.Count;
					sortingLayerNames.Add(layer);
				}
				sortingLayerID = id;
			}
		}

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set
			{
				if (shared.Length == 0) shared = new Material[1];
				shared[0] = value;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])shared.Clone(); }
			set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		public Material material
		{
			get { return shared.Length > 0 ? Own(0) : null; }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < shared.Length; i++) Own(i);
				return (Material[])shared.Clone();
			}
			set { sharedMaterials = value; }
		}

		// Replaces the shared material in the slot by this renderer's own copy, the first time.
		Material Own(int slot)
		{
			Material m = shared[slot];
			if (m == null || instances.Contains(m)) return m;
			Material copy = new Material(m);
			copy.name = m.name + " (Instance)";
			instances.Add(copy);
			shared[slot] = copy;
			return copy;
		}
	}
}
