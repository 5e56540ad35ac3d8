// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent): the callbacks that UI components raise.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		// Listeners added at run time belong to this event object alone, kept outside its fields: a copy
		// made by Instantiate starts with none, as in Unity. Each is kept with the arguments it is called with.
		private static readonly ConditionalWeakTable<UnityEvent, List<KeyValuePair<Delegate, object[]>>> listeners = new ConditionalWeakTable<UnityEvent, List<KeyValuePair<Delegate, object[]>>>();

		public void AddListener(UnityAction call)
		{
			listeners.GetOrCreateValue(this).Add(new KeyValuePair<Delegate, object[]>(call, new object[0]));
		}

		// A call that the scene sets with its argument, as a button passes its index or its pane's name.
		public void AddListener<T0>(UnityAction<T0> call, T0 argument)
		{
			listeners.GetOrCreateValue(this).Add(new KeyValuePair<Delegate, object[]>(call, new object[] { argument }));
		}

		// Whether one of its listeners is that method of that object, with those arguments: the start presses
		// a method through the button that calls it.
		public bool Calls(object target, string method, object[] arguments)
		{
			List<KeyValuePair<Delegate, object[]>> calls;
			return listeners.TryGetValue(this, out calls) && calls.Exists(c => c.Key.Target == target && c.Key.Method.Name == method && c.Value.SequenceEqual(arguments));
		}

		public void Invoke()
		{
			List<KeyValuePair<Delegate, object[]>> calls;
			if (!listeners.TryGetValue(this, out calls))
				return;
			foreach (var call in calls.ToArray())
				call.Key.DynamicInvoke(call.Value);
		}
	}
}
