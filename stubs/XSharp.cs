// Stand-in for the X# runtime (XSharp.Core, XSharp.RT): the usual and array types, PSZ strings,
// wrapped exceptions and the runtime functions that RuntimeLibrary.cs calls.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace XSharp {
	public struct __Usual {
		public static readonly __Usual _NIL;
		internal readonly object Value;
		internal __Usual(object value) {
			Value = value;
		}
		public static implicit operator __Usual(string value) => new __Usual(value);
		public static implicit operator __Usual(int value) => new __Usual(value);
		public static implicit operator __Usual(IntPtr value) => new __Usual(value);
		public static implicit operator __Usual(__Array value) => new __Usual(value);
		public static explicit operator string(__Usual value) => (string)value.Value;
		public static explicit operator __Array(__Usual value) => (__Array)value.Value;
		public static bool operator ==(__Usual left, __Usual right) => object.Equals(left.Value, right.Value);
		public static bool operator !=(__Usual left, __Usual right) => !object.Equals(left.Value, right.Value);
		public override string ToString() => Value?.ToString() ?? "NIL";
	}

	public class __Array {
		internal readonly __Usual[] Elements;
		public __Array(params __Usual[] elements) {
			Elements = elements;
		}
		public __Usual this[int index] => Elements[index];
		public __Usual this[int index, int subIndex] => ((__Array)Elements[index])[subIndex];
	}

	public struct __Psz {
		private readonly IntPtr _Address;
		public __Psz(IntPtr address) {
			_Address = address;
		}
		public override string ToString() => Marshal.PtrToStringAnsi(_Address);
	}
}

namespace XSharp.Internal {
	public class WrappedException : Exception {
		public __Usual Value { get; }
		public WrappedException(__Usual value) {
			Value = value;
		}
	}

	public static class CompilerServices {
		public static IntPtr String2Psz(string value, List<IntPtr> pszList) {
			IntPtr psz = Marshal.StringToHGlobalAnsi(value);
			pszList.Add(psz);
			return psz;
		}
		public static void String2PszRelease(List<IntPtr> pszList) {
			foreach (IntPtr psz in pszList) {
				Marshal.FreeHGlobal(psz);
			}
			pszList.Clear();
		}
	}
}

namespace XSharp.Core {
	public static class Functions {
		public static bool File(string path) => System.IO.File.Exists(path);
		public static string AllTrim(string value) => value.Trim();
	}
}

namespace XSharp.RT {
	public static class Functions {
		/// <summary>
		/// Only null, string, int and __Array values are tested, so any other value, such as an
		/// IntPtr.Zero handle, gives false in this stub, unlike X#, whose Empty is also true for a
		/// null pointer, FALSE and 0.0.
		/// </summary>
		public static bool Empty(__Usual value) => value.Value switch {
			null => true,
			string text => text.Trim() == "",
			int number => number == 0,
			__Array array => array.Elements.Length == 0,
			_ => false
		};
		public static uint ALen(__Array array) => (uint)array.Elements.Length;
	}
}
