// Stand-in for the VO GUI and SQL classes that a calling program hands in: its shell window,
// entered in the Win32 stand-in's window table, and its SQL connection's settings.
using System;
using XSharp;

namespace VO {
	public class ShellWindow {
		private readonly IntPtr _Handle;
		public ShellWindow(string caption) {
			_Handle = VOWin32APILibrary.Functions.OpenWindow(caption);
		}
		public IntPtr Handle(int handleType = 0) => _Handle;
		public static implicit operator __Usual(ShellWindow window) => new __Usual(window);
	}

	public class SQLConnection {
		public string DataSource { get; }
		public string UserID { get; }
		public string Password { get; }
		public SQLConnection(string dataSource, string userID, string password) {
			DataSource = dataSource;
			UserID = userID;
			Password = password;
		}
		public static implicit operator __Usual(SQLConnection connection) => new __Usual(connection);
	}
}
