// Stand-in for the UnityScript and Boo runtime libraries that Unity ships for its script languages:
// not their code, only the members that the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace UnityScript.Lang
{
	// UnityScript's growable, untyped array (a collection, as Unity's is).
	public class Array : ICollection
	{
		List<object> items = new List<object>();

		int ICollection.Count { get { return items.Count; } }
		bool ICollection.IsSynchronized { get { return false; } }
		object ICollection.SyncRoot { get { return items; } }
		void ICollection.CopyTo(System.Array array, int index) { ((ICollection)items).CopyTo(array, index); }

		public int length { get { return items.Count; } }
		public object this[int index] { get { return items[index]; } set { items[index] = value; } }

		public void Add(object value) { items.Add(value); }
		public void Clear() { items.Clear(); }
		public void RemoveAt(int index) { items.RemoveAt(index); }

		public int Unshift(object value)
		{
			items.Insert(0, value);
			return items.Count;
		}

		public Array Concat(ICollection collection)
		{
			Array result = new Array();
			result.items.AddRange(items);
			result.items.AddRange(collection.Cast<object>());
			return result;
		}

		public System.Array ToBuiltin(Type type)
		{
			System.Array result = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++) result.SetValue(items[i], i);
			return result;
		}

		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}

	public static class UnityBuiltins
	{
		public static int parseInt(string value)
		{
			int result;
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
		}

		public static float parseFloat(string value)
		{
			float result;
			return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : float.NaN;
		}
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		/// <summary>
		/// A number of zero gives true in this stub, unlike Boo, which treats zero as false.
		/// </summary>
		public static bool ToBool(object value)
		{
			if (value is UnityEngine.Object) return (UnityEngine.Object)value;
			if (value is bool) return (bool)value;
			if (value is string) return ((string)value).Length > 0;
			return value != null;
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs is UnityEngine.Object || rhs is UnityEngine.Object) return (lhs as UnityEngine.Object) == (rhs as UnityEngine.Object);
			return Equals(lhs, rhs);
		}
	}
}

namespace Boo.Lang
{
	public static class Builtins
	{
		// Runs the program with its arguments and gives back what it printed.
		public static string shell(string filename, string arguments)
		{
			ProcessStartInfo start = new ProcessStartInfo(filename, arguments) { RedirectStandardOutput = true, UseShellExecute = false };
			using (Process process = Process.Start(start))
			{
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return output;
			}
		}
	}
}
