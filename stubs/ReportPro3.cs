// Stand-in for the ReportPro 3 report engine; a renderer is not rebuilt. A report file is a text
// file naming one data source (table) a line, section N's being line N. Preview, Print and
// PrintExport write the report's attributes and variables as plain text to standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using XSharp;
using XSharp.Internal;
using Classmate;

namespace ReportPro3 {
	public class rpReport {
		private string _Path = "";
		private string[] _DataSources = new string[0];
		private readonly SortedDictionary<string, string> _Values = new SortedDictionary<string, string>(StringComparer.Ordinal);
		public rpReport(__Usual ownerWindow) {
		}
		public static implicit operator __Usual(rpReport report) => new __Usual(report);
		public bool IsValid => _DataSources.Length > 0;
		public void LoadReport(string path) {
			_Path = path;
			_DataSources = File.ReadAllLines(path).Select(line => line.Trim()).Where(line => line != "").ToArray();
		}
		public void GetReportIntAttribute(uint id, ref int value) {
			if (id == 10004u) {
				value = _DataSources.Length;
			}
		}
		public void GetSectionStringAttribute(uint section, uint id, ref string value) {
			if (id == 12014u) {
				value = _DataSources[section - 1];
			}
		}
		public void SetReportStringAttribute(uint id, string value) {
			_Values["report " + id] = value;
		}
		public void SetTableStringAttribute(uint section, string table, uint id, string value) {
			_Values["table " + table + " " + id] = value;
		}
		public void SetVariableValue(uint type, string name, __Usual value) {
			_Values["variable " + name + " " + type] = value.ToString();
		}
		public void SetVariableStringAttribute(uint type, string name, uint id, string value) {
			_Values["variable " + name + " " + type + " " + id] = value;
		}
		public void Preview() {
			Write("Preview");
			if (Classmate_Gui.Functions.App != null) {
				Classmate_Gui.Functions.App.ActiveWindow = new cWindow(VOWin32APILibrary.Functions.OpenWindow("Preview - " + _Path));
			}
		}
		public void Print() => Write("Print");
		public void PrintExport() => Write("PrintExport");
		private void Write(string action) {
			if (!IsValid) {
				throw new WrappedException("No data source in report " + _Path + ".\r\nA report needs at least one table.");
			}
			Console.WriteLine(action + " " + _Path);
			foreach (KeyValuePair<string, string> value in _Values) {
				Console.WriteLine(value.Key + " = " + value.Value);
			}
		}
		public void CloseReport() {
			_DataSources = new string[0];
			_Values.Clear();
		}
		public void Close() {
		}
	}
}

namespace ReportPro3_Designer {
	public static class Functions {
		public static void ReportProInit() {
		}
		public static void ReportProUnInit() {
		}
	}
}
