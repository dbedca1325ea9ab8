// Stand-in for the VO Win32 API library: a table of open windows by handle with their captions,
// and ShellExecute, which starts a program found on PATH and waits for it to end.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using XSharp;

namespace VOWin32APILibrary {
	public static class Functions {
		internal static readonly Dictionary<IntPtr, string> Windows = new Dictionary<IntPtr, string>();
		private static int _LastHandle;
		internal static IntPtr OpenWindow(string caption) {
			IntPtr hWnd = new IntPtr(++_LastHandle);
			Windows[hWnd] = caption;
			return hWnd;
		}
		public static bool UpdateWindow(IntPtr hWnd) => Windows.ContainsKey(hWnd);
		public static bool DestroyWindow(IntPtr hWnd) => Windows.Remove(hWnd);
		/// <summary>
		/// Waits for the program to end, unlike Win32 ShellExecute.
		/// </summary>
		public static unsafe void ShellExecute(void* hWnd, __Psz operation, __Psz file, __Psz parameters, IntPtr directory, int showCmd) {
			using (Process process = Process.Start(file.ToString(), parameters.ToString())) {
				process.WaitForExit();
			}
		}
	}
}
