/*
 * Wraps one report run in the report engine for a calling window. The constructor checks that the
 * report file exists, starts the Classmate GUI and ReportPro runtimes, then loads the report and
 * writes the description, printer name, SQL login data, WHERE/ORDER BY clauses and variables into
 * it. Preview, Print and PrintExport each run the report once, then call Destroy in their finally
 * block. Destroy closes the report, drops the window references and shuts the runtimes down, so an
 * instance serves one output call. Any error is collected into a string and rethrown as a single
 * Exception after cleanup.
 */
using System;
using System.Collections.Generic;
using XSharp;
using XSharp.Internal;
using VO;
using ReportPro3;
using Classmate;
using static XSharp.Core.Functions;
using static XSharp.RT.Functions;

public class RP3Report {
	/// <summary>
	/// Numeric attribute and variable-type codes passed straight to the rpReport get/set calls;
	/// they must match the values the report engine expects.
	/// </summary>
	private const uint Report_Description = 11015u;
	private const uint Report_Property_PrinterName = 11022u;
	private const uint Report_DataSourceCount = 10004u;
	private const uint Section_DataSource = 12014u;
	private const uint Table_ConnectDataSource = 2000u;
	private const uint Table_LoginID = 2013u;
	private const uint Table_Password = 2001u;
	private const uint SQLTable_Where = 2004u;
	private const uint SQLTable_OrderBy = 2008u;
	private const uint Variable_AttributeString = 13001u;
	private const uint VT_STRING = 1u;
	private const uint VT_ATTRIBUTED = 2u;

	protected rpReport _Report;
	protected cApp _App;
	protected ShellWindow _oOwnerWindow;
	protected cWindow _OwnerWindow;
	protected bool _IsInitialized;
	public __Usual Report => _Report;
	/// <summary>
	/// Initialize runs before Load because Load builds the rpReport, which needs the runtimes
	/// started. A missing report file throws before any window or runtime is touched.
	/// </summary>
	public RP3Report(ShellWindow pOwnerWindow, SQLConnection sqlSpojenie, string cestaZostavy,string popis,string tlacovaSprava,string sqlPodmienka,string sqlZoradenie,string nadpis,__Array parametre) {
		_IsInitialized = false;
		_Report = null;
		_App = null;
		_OwnerWindow = null;
		if (! File(cestaZostavy)){
			throw new Exception("Zostava - "+ cestaZostavy +" neexistuje.");
		}
		_oOwnerWindow = pOwnerWindow;
		_OwnerWindow = new cWindow(_oOwnerWindow.Handle());
		_App = new cApp();
		_App.AppName = _OwnerWindow.Caption;
		Initialize();
		Load(sqlSpojenie,cestaZostavy,popis,tlacovaSprava,sqlPodmienka,sqlZoradenie,nadpis,parametre);
	}
	/// <summary>
	/// Creates a new rpReport on every call and replaces any earlier one. If the loaded report is
	/// not valid, no attributes are set and the method still returns NIL without an error.
	/// </summary>
	public __Usual Load(SQLConnection sqlSpojenie, string cestaZostavy, string popis, string tlacovaSprava, string sqlPodmienka, string sqlZoradenie, string nadpis, __Array parametre) {
		string oDatovyZdroj;
		int nPocetDataSource;
		int x;
		int y;
		int nLenParametre;
		if (!Empty(_oOwnerWindow)) {
			VOWin32APILibrary.Functions.UpdateWindow(_oOwnerWindow.Handle(0));
			_Report = new rpReport(_OwnerWindow);
			_Report.LoadReport(cestaZostavy);
		} else {
			throw new Exception("Nebolo inicializované okno volajúceho programu.");
		}
		if (_Report.IsValid){
			_Report.SetReportStringAttribute(Report_Description,popis);
			_Report.SetReportStringAttribute(Report_Property_PrinterName,tlacovaSprava);
			nPocetDataSource = 0;
			_Report.GetReportIntAttribute(Report_DataSourceCount, ref nPocetDataSource);
			// Data sources are numbered from 1; each one's name is read from its section and then
			// used to address that section's table attributes.
			for (x = 1; x <= nPocetDataSource; x += 1) {
				oDatovyZdroj = "";
				_Report.GetSectionStringAttribute((uint)x, Section_DataSource, ref oDatovyZdroj);
				// The connect data source is overridden only when the connection names one and,
				// after trimming, it is not "SQLSERVER". Login ID and password are set for every
				// data source whenever a connection is given.
				if (! Empty(sqlSpojenie) && !Empty(sqlSpojenie.DataSource) && AllTrim(((string)sqlSpojenie.DataSource)) != "SQLSERVER") {
					_Report.SetTableStringAttribute((uint)x,oDatovyZdroj,Table_ConnectDataSource,((string)sqlSpojenie.DataSource));
				}
				if (! Empty(sqlSpojenie)) {
					_Report.SetTableStringAttribute((uint)x,oDatovyZdroj,Table_LoginID,((string)sqlSpojenie.UserID));
					_Report.SetTableStringAttribute((uint)x,oDatovyZdroj,Table_Password,((string)sqlSpojenie.Password));
				}
				// Only the first data source receives the caller's WHERE and ORDER BY clauses.
				if (x == 1){
					if (! Empty(sqlPodmienka)) {
						_Report.SetTableStringAttribute(1u,oDatovyZdroj,SQLTable_Where,sqlPodmienka);
					}
					// The comparison ignores case, so an ordering of "nie" or "NIE..." is skipped
					// and the report's own ORDER BY stays.
					if (! Empty(sqlZoradenie) && ! sqlZoradenie.ToUpper().StartsWith("NIE")) {
						_Report.SetTableStringAttribute(1u,oDatovyZdroj,SQLTable_OrderBy,sqlZoradenie);
					}
				}
			}
			if (! Empty(nadpis)) {
				_Report.SetVariableValue(VT_STRING,"T_NADPIS",nadpis);
			}
			// Each row of parametre is {name, value} or {name, value, type}, indexed from 0 via y
			// - 1. For example, {"FIRMA","ABC",2} becomes an attributed variable FIRMA with value
			// "ABC" and attribute string "ABC"; any other row sets a string variable.
			if (! Empty(parametre)) {
				nLenParametre = (int)ALen(parametre);
				for (y = 1; y <= nLenParametre; y += 1) {
					if (ALen((__Array)parametre[y - 1]) == 3) {
						if (parametre[y - 1,2] == 2) {
							if (!Empty(parametre[y - 1,0]) || (parametre[y - 1,0] != __Usual._NIL)) {
								_Report.SetVariableValue(VT_ATTRIBUTED,((string)parametre[y - 1,0]),parametre[y - 1,1]);
								_Report.SetVariableStringAttribute(VT_ATTRIBUTED,((string)parametre[y - 1,0]),Variable_AttributeString,((string)parametre[y - 1,1]));
							}
						}
						else {
							if (!Empty(parametre[y - 1,0]) || (parametre[y - 1,0] != __Usual._NIL)) {
								_Report.SetVariableValue(VT_STRING,((string)parametre[y - 1,0]),parametre[y - 1,1]);
							}
						}
					}
					else {
						if (!Empty(parametre[y - 1,0]) || (parametre[y - 1,0] != __Usual._NIL)) {
							_Report.SetVariableValue(VT_STRING,((string)parametre[y - 1,0]),parametre[y - 1,1]);
						}
					}
				}
			}
		}
		return __Usual._NIL;
	}
	/// <summary>
	/// A WrappedException keeps only the first line of its wrapped value; any other exception
	/// contributes its message plus stack trace. Destroy runs in either case, and afterwards a
	/// non-empty message is rethrown. A second call finds _Report null and fails through the same
	/// path.
	/// </summary>
	public __Usual Preview() {
		string cChyba = String.Empty;
		try {
			if (_Report == null) {
				throw new Exception("Zostava nie je pripravená.");
			}
			if (! _IsInitialized) {
				Initialize();
			}
			VOWin32APILibrary.Functions.UpdateWindow(_oOwnerWindow.Handle(0));
			_OwnerWindow.SetFocus();
			_Report.Preview();
		}
		catch (WrappedException ex) {
			cChyba = ex.Value.ToString();
			int nKoniec = cChyba.IndexOf("\r\n");
			if (nKoniec >= 0) {
				cChyba = cChyba.Substring(0,nKoniec);
			}
			cChyba = cChyba+"\r\n\r\n";
		}
		catch (Exception e) {
			cChyba = cChyba+e.Message;
			cChyba = cChyba+"\r\n\r\n";
			cChyba = cChyba+e.StackTrace;
		}
		finally {
			Destroy();
		}
		if (! Empty(cChyba)) {
			throw new Exception(cChyba);
		}
		return __Usual._NIL;
	}
	/// <summary>
	/// Same flow as Preview, but sends the report to the printer.
	/// </summary>
	public __Usual Print() {
		string cChyba = String.Empty;
		try {
			if (_Report == null) {
				throw new Exception("Zostava nie je pripravená.");
			}
			if (! _IsInitialized) {
				Initialize();
			}
			VOWin32APILibrary.Functions.UpdateWindow(_oOwnerWindow.Handle(0));
			_OwnerWindow.SetFocus();
			_Report.Print();
		}
		catch (WrappedException ex) {
			cChyba = ex.Value.ToString();
			int nKoniec = cChyba.IndexOf("\r\n");
			if (nKoniec >= 0) {
				cChyba = cChyba.Substring(0,nKoniec);
			}
			cChyba = cChyba+"\r\n\r\n";
		}
		catch (Exception e) {
			cChyba = cChyba+e.Message;
			cChyba = cChyba+"\r\n\r\n";
			cChyba = cChyba+e.StackTrace;
		}
		finally {
			Destroy();
		}
		if (! Empty(cChyba)) {
			throw new Exception(cChyba);
		}
		return __Usual._NIL;
	}
	/// <summary>
	/// Same flow as Preview, but runs the report's export output.
	/// </summary>
	public __Usual PrintExport() {
		string cChyba = String.Empty;
		try {
			if (_Report == null) {
				throw new Exception("Zostava nie je pripravená.");
			}
			if (! _IsInitialized) {
				Initialize();
			}
			VOWin32APILibrary.Functions.UpdateWindow(_oOwnerWindow.Handle(0));
			_OwnerWindow.SetFocus();
			_Report.PrintExport();
		}
		catch (WrappedException ex) {
			cChyba = ex.Value.ToString();
			int nKoniec = cChyba.IndexOf("\r\n");
			if (nKoniec >= 0) {
				cChyba = cChyba.Substring(0,nKoniec);
			}
			cChyba = cChyba+"\r\n\r\n";
		}
		catch (Exception e) {
			cChyba = cChyba+e.Message;
			cChyba = cChyba+"\r\n\r\n";
			cChyba = cChyba+e.StackTrace;
		}
		finally {
			Destroy();
		}
		if (! Empty(cChyba)) {
			throw new Exception(cChyba);
		}
		return __Usual._NIL;
	}
	/// <summary>
	/// The Classmate GUI starts before ReportPro; UnInitialize shuts them down in the reverse
	/// order.
	/// </summary>
	public __Usual Initialize() {
		Classmate_Gui.Functions.cmGUIDLLInit(_App);
		ReportPro3_Designer.Functions.ReportProInit();
		_IsInitialized = true;
		return __Usual._NIL;
	}
	public __Usual UnInitialize() {
		ReportPro3_Designer.Functions.ReportProUnInit();
		Classmate_Gui.Functions.cmGUIDLLUnInit();
		_IsInitialized = false;
		return __Usual._NIL;
	}
	/// <summary>
	/// Can be called repeatedly: each step checks or clears its own field. The app's active window
	/// is destroyed through its handle before the app reference is dropped, and the runtimes are
	/// shut down only if they were started.
	/// </summary>
	public __Usual Destroy() {
		if (_Report != null){
			_Report.CloseReport();
			_Report.Close();
			_Report = null;
		}
		_OwnerWindow = null;
		_oOwnerWindow = null;
		if (_App != null){
			if (_App.ActiveWindow != null){
				VOWin32APILibrary.Functions.DestroyWindow(((cBaseWindow)_App.ActiveWindow).Handle(0u));
			}
			_App = null;
		}
		if (_IsInitialized)	{	
			UnInitialize();
		}
		return __Usual._NIL;
	}
}

namespace RP3RuntimeLibrary
{
	public static class Functions
	{
		public static void InitModule()
		{
		}
		public static void UnInitModule()
		{
		}
		/// <summary>
		/// The three strings are converted to native strings tracked in pszList and released in
		/// finally, even if ShellExecute throws. The report file is passed as the argument to the
		/// designer executable.
		/// </summary>
		public static unsafe __Usual EditReport(string reportFormPath)
		{
			List<IntPtr> pszList = new List<IntPtr>();
			try
			{
				VOWin32APILibrary.Functions.ShellExecute(null,new __Psz(CompilerServices.String2Psz("open",pszList)),new __Psz(CompilerServices.String2Psz("ReportPro3.exe",pszList)),new __Psz(CompilerServices.String2Psz(reportFormPath,pszList)),IntPtr.Zero,0);
			}
			finally
			{
				CompilerServices.String2PszRelease(pszList);
			}
			return __Usual._NIL;
		}
	}
}
