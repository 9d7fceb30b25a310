// Stand-in for the Unity engine: the engine's own per-frame work (physics steps, audio and animation timing)
// that the player loop in Host drives for the built-in components.
using System.Collections.Generic;

namespace UnityEngine
{
	// A built-in component that the engine advances every frame while it is active.
	internal interface IEngineTick
	{
		void Tick();
	}

	// A built-in component that reacts to being activated or deactivated (with its object or its enabled flag).
	internal interface IEngineComponent
	{
		void OnActivated();
		void OnDeactivated();
	}

	internal static class EngineSystems
	{
		static readonly List<Component> ticking = new List<Component>();

		internal static void Reset()
		{
			ticking.Clear();
			Physics2D.ResetState();
			Physics.ResetState();
			WWW.AbortAll();
		}

		// Before anything else in a frame (network answers that arrived are handed over here).
		internal static void FrameBegin()
		{
			WWW.DeliverAll();
		}

		internal static void FixedStep()
		{
			Physics2D.Simulate();
			Physics.Simulate();
		}

		internal static void FrameStep()
		{
			foreach (Component c in ticking.ToArray())
			{
				if (!c.Simulated) continue;
				Behaviour b = c as Behaviour;
				if (b != null && !b.enabledFlag) continue;
				((IEngineTick)c).Tick();
			}
		}

		internal static void Added(Component c)
		{
			if (c is IEngineTick) ticking.Add(c);
			Physics2D.Register(c);
			Physics.Register(c);
		}

		internal static void Removed(Component c)
		{
			ticking.Remove(c);
			Physics2D.Unregister(c);
			Physics.Unregister(c);
		}

		internal static void Activated(Component c)
		{
			IEngineComponent e = c as IEngineComponent;
			if (e != null) e.OnActivated();
		}

		internal static void Deactivated(Component c)
		{
			IEngineComponent e = c as IEngineComponent;
			if (e != null) e.OnDeactivated();
		}
	}
}
