// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent): the callbacks that UI components raise.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		// Listeners added at run time belong to this event object alone, kept outside its fields: a copy
		// made by Instantiate starts with none, as in Unity.
		private static readonly ConditionalWeakTable<UnityEvent, List<UnityAction>> listeners = new ConditionalWeakTable<UnityEvent, List<UnityAction>>();

		public void AddListener(UnityAction call)
		{
			listeners.GetOrCreateValue(this).Add(call);
		}

		// Whether one of its listeners is that method of that object: the start presses a method through the
		// button that calls it.
		public bool Calls(object target, string method)
		{
			List<UnityAction> calls;
			return listeners.TryGetValue(this, out calls) && calls.Exists(c => c.Target == target && c.Method.Name == method);
		}

		public void Invoke()
		{
			List<UnityAction> calls;
			if (!listeners.TryGetValue(this, out calls))
				return;
			foreach (UnityAction call in calls.ToArray())
				call();
		}
	}
}
