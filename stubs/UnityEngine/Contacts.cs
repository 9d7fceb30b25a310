// Stand-in for the Unity engine: the pairs of touching colliders that the 2D and 3D physics keep from one fixed
// step to the next, so that Enter, Stay and Exit go out as a pair starts touching, goes on and stops. A pair whose
// collider was disabled, deactivated or destroyed (its generation moved on) ends without an Exit, as in Unity 4,
// and a collider that an earlier message of the same step switched off gets no more messages of that step. Send
// hands a message to the collider's object and to its body's object when that is a parent.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal sealed class Contacts<T> where T : Component
	{
		sealed class Contact
		{
			public T a, b;
			public int generationA, generationB;
			public bool trigger;
			public int step;
		}

		readonly Dictionary<long, Contact> pairs = new Dictionary<long, Contact>();
		readonly List<Contact> entered = new List<Contact>();
		readonly List<Contact> stayed = new List<Contact>();
		readonly Func<T, bool> live;
		readonly Func<T, int> generation;
		readonly Func<T, Component> body;
		int step;

		internal Contacts(Func<T, bool> live, Func<T, int> generation, Func<T, Component> body)
		{
			this.live = live;
			this.generation = generation;
			this.body = body;
		}

		internal void Clear()
		{
			pairs.Clear();
			step = 0;
		}

		internal void BeginStep()
		{
			step++;
			entered.Clear();
			stayed.Clear();
		}

		// Records that a and b touch in this step.
		internal void Touch(T a, T b, bool trigger)
		{
			if (a.GetInstanceID() > b.GetInstanceID())
			{
				T swap = a;
				a = b;
				b = swap;
			}
			long key = ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
			Contact contact;
			if (pairs.TryGetValue(key, out contact) && contact.generationA == generation(a) && contact.generationB == generation(b) && contact.trigger == trigger)
			{
				contact.step = step;
				stayed.Add(contact);
				return;
			}
			contact = new Contact { a = a, b = b, generationA = generation(a), generationB = generation(b), trigger = trigger, step = step };
			pairs[key] = contact;
			entered.Add(contact);
		}

		// Hands deliver(a, b, trigger, "Exit" / "Enter" / "Stay") the pairs that stopped, started and went on touching.
		internal void EndStep(Action<T, T, bool, string> deliver)
		{
			List<Contact> exited = new List<Contact>();
			foreach (KeyValuePair<long, Contact> pair in new List<KeyValuePair<long, Contact>>(pairs))
			{
				if (pair.Value.step == step) continue;
				pairs.Remove(pair.Key);
				exited.Add(pair.Value);
			}
			Deliver(exited, "Exit", deliver);
			Deliver(entered, "Enter", deliver);
			Deliver(stayed, "Stay", deliver);
		}

		void Deliver(List<Contact> list, string phase, Action<T, T, bool, string> deliver)
		{
			foreach (Contact c in list)
			{
				if (live(c.a) && live(c.b) && c.generationA == generation(c.a) && c.generationB == generation(c.b)) deliver(c.a, c.b, c.trigger, phase);
			}
		}

		// Sends a contact message to the collider's object and, when the collider sits on a child of its body, to
		// the body's object too.
		internal void Send(T self, string message, object argument)
		{
			GameObject go = self.gameObject;
			if (go.destroyed || !go.activeInHierarchy) return;
			Messages.Send(go, message, argument, SendMessageOptions.DontRequireReceiver);
			Component b = body(self);
			if (b != null && b.gameObject != go && b.gameObject.activeInHierarchy)
			{
				Messages.Send(b.gameObject, message, argument, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
