// Stand-in for the Boo / UnityScript runtime that the game's scripts call: the generator base
// classes behind their coroutines (Boo.Lang), Boo's dynamic operators (Boo.Lang.Runtime) and
// UnityScript's helpers for `for (x in y)` loops and `.length` (UnityScript.Lang).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
	[Serializable]
	public abstract class GenericGenerator<T> : IEnumerable<T>
	{
		public abstract IEnumerator<T> GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	// A generator's body is a state machine in MoveNext: _state says where to resume, _current is the
	// value last yielded.
	[Serializable]
	public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>
	{
		protected T _current;
		protected int _state;

		public T Current
		{
			get { return _current; }
		}

		object IEnumerator.Current
		{
			get { return _current; }
		}

		public abstract bool MoveNext();

		public void Reset()
		{
			throw new NotSupportedException();
		}

		public void Dispose()
		{
		}

		protected bool Yield(int state, T value)
		{
			_state = state;
			_current = value;
			return true;
		}

		protected bool YieldDefault(int state)
		{
			_state = state;
			_current = default(T);
			return true;
		}
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// Boo's + with text on the left: the right side is written as text.
		public static string op_Addition(string lhs, string rhs)
		{
			return lhs + rhs;
		}

		public static string op_Addition(string lhs, object rhs)
		{
			return lhs + rhs;
		}

		// Equal when the same object, when both are numbers of the same value, when arrays hold equal
		// items, or when Equals says so.
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == rhs)
				return true;
			if (lhs == null)
				return rhs.Equals(null);
			if (rhs == null)
				return lhs.Equals(null);
			if (IsNumber(lhs) && IsNumber(rhs))
				return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			Array lhsArray = lhs as Array;
			Array rhsArray = rhs as Array;
			if (lhsArray != null && rhsArray != null)
			{
				if (lhsArray.Length != rhsArray.Length)
					return false;
				for (int i = 0; i < lhsArray.Length; i++)
				{
					if (!EqualityOperator(lhsArray.GetValue(i), rhsArray.GetValue(i)))
						return false;
				}
				return true;
			}
			return lhs.Equals(rhs) || rhs.Equals(lhs);
		}

		public static object Coerce(object value, System.Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value))
				return value;
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(toType))
				return Convert.ChangeType(value, toType);
			throw new InvalidCastException("Cannot cast " + value.GetType().FullName + " to " + toType.FullName + ".");
		}

		private static bool IsNumber(object value)
		{
			TypeCode code = Convert.GetTypeCode(value);
			return code >= TypeCode.SByte && code <= TypeCode.Decimal;
		}
	}
}

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		// What `for (x in y)` walks: the items of a collection, or a Transform's children.
		public static IEnumerator GetEnumerator(object collection)
		{
			return ((IEnumerable)collection).GetEnumerator();
		}

		// Writes a loop variable back into the item being walked. The loops that call it walk
		// Transforms and dictionary keys, objects the body changes in place and never replaces, so
		// there is nothing to write.
		public static void Update(IEnumerator enumerator, object newValue)
		{
		}
	}

	public static class Extensions
	{
		public static int get_length(Array array)
		{
			return array.Length;
		}
	}
}
