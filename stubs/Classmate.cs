// Stand-in for the Classmate GUI library: the application, its windows read from the Win32
// stand-in's window table, and the GUI DLL's start, which keeps the running application.
using System;
using XSharp;

namespace Classmate {
	public class cApp {
		public string AppName { get; set; }
		public object ActiveWindow { get; set; }
	}

	public class cBaseWindow {
		protected IntPtr _Handle;
		public IntPtr Handle(uint handleType) => _Handle;
	}

	public class cWindow : cBaseWindow {
		public cWindow(__Usual handle) {
			_Handle = (IntPtr)handle.Value;
		}
		public string Caption => VOWin32APILibrary.Functions.Windows[_Handle];
		public void SetFocus() {
		}
		public static implicit operator __Usual(cWindow window) => new __Usual(window);
	}
}

namespace Classmate_Gui {
	public static class Functions {
		internal static Classmate.cApp App;
		public static void cmGUIDLLInit(Classmate.cApp app) {
			App = app;
		}
		public static void cmGUIDLLUnInit() {
			App = null;
		}
	}
}
