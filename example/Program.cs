// Plays an X#/VO program that calls the library, so that each job can be run by hand.
// Arguments: REPORT preview|print|export|edit [WHERE] [ORDERBY] [TITLE]
using System;
using XSharp;
using VO;

// Missing optional arguments become empty strings, which Load treats as not given.
string Argument(int index) => index < args.Length ? args[index] : "";
RP3RuntimeLibrary.Functions.InitModule();
try {
	if (args[1] == "edit") {
		RP3RuntimeLibrary.Functions.EditReport(args[0]);
	} else {
		RP3Report report = new RP3Report(new ShellWindow("Účtovníctvo"), new SQLConnection("UCTO", "jano", "tajne"), args[0], "Príklad zostavy", "PDF",
			Argument(2), Argument(3), Argument(4), new __Array(new __Array("P_ROK", "2026"), new __Array("P_FIRMA", "ACME", 2)));
		if (args[1] == "preview") {
			report.Preview();
		} else if (args[1] == "print") {
			report.Print();
		} else {
			// Any action other than edit, preview or print exports.
			report.PrintExport();
		}
	}
} catch (Exception e) {
	Console.WriteLine(e.Message);
}
RP3RuntimeLibrary.Functions.UnInitModule();
