/*
 * Runs RP3Report against the stub report engine, whose output is captured from standard output and
 * compared line by line. Each test builds a temporary report file naming its tables, opens it
 * through the Open helper with fixed connection, WHERE, ORDER BY, title and parameter values, then
 * runs one job. The tests also check that errors surface as plain Exception objects with the
 * library's messages, and that EditReport starts a designer program found on PATH.
 */
using System;
using System.IO;
using XSharp;
using VO;
using Xunit;

public class RP3ReportTests {
	/// <summary>
	/// Writes the given table names to a new temporary file, one per line, since the stub engine
	/// reads each non-blank line as one section's data source.
	/// </summary>
	private static string Report(string dataSources) {
		string path = Path.GetTempFileName();
		File.WriteAllText(path, dataSources);
		return path;
	}
	private static RP3Report Open(string path, string dataSource = "UCTO", string orderBy = "DATUM") =>
		new RP3Report(new ShellWindow("Účtovníctvo"), new SQLConnection(dataSource, "jano", "tajne"), path, "Faktúry", "PDF", "ROK=2026", orderBy, "Zoznam faktúr",
			new __Array(new __Array("P_ROK", "2026"), new __Array("P_FIRMA", "ACME", 2)));
	/// <summary>
	/// Console output is redirected and never restored, so each later test writes into whichever
	/// StringWriter was set last.
	/// </summary>
	private static string Output(Action job) {
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		job();
		return output.ToString();
	}

	[Fact]
	public void PreviewShowsConnectionSqlTitleAndParameters() {
		// The expected lines follow the stub's ordinal key order: report, then table, then
		// variable, with P_FIRMA before P_ROK. Only the first table, FAKTURY, gets the WHERE text
		// (2004) and the ORDER BY text (2008). P_FIRMA takes type 2 from its third element and the
		// extra 13001 attribute, while P_ROK defaults to type 1. The title arrives as T_NADPIS.
		string path = Report("FAKTURY\nPOLOZKY\n");
		Assert.Equal(new[] {
			"Preview " + path,
			"report 11015 = Faktúry", "report 11022 = PDF",
			"table FAKTURY 2000 = UCTO", "table FAKTURY 2001 = tajne", "table FAKTURY 2004 = ROK=2026", "table FAKTURY 2008 = DATUM", "table FAKTURY 2013 = jano",
			"table POLOZKY 2000 = UCTO", "table POLOZKY 2001 = tajne", "table POLOZKY 2013 = jano",
			"variable P_FIRMA 2 = ACME", "variable P_FIRMA 2 13001 = ACME", "variable P_ROK 1 = 2026", "variable T_NADPIS 1 = Zoznam faktúr"
		}, Output(() => Open(path).Preview()).Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
	}

	[Fact]
	public void PrintWritesTheReport() {
		string path = Report("FAKTURY\n");
		Assert.StartsWith("Print " + path + Environment.NewLine + "report 11015 = Faktúry", Output(() => Open(path).Print()));
	}

	[Fact]
	public void PrintExportWritesTheReport() {
		string path = Report("FAKTURY\n");
		Assert.StartsWith("PrintExport " + path + Environment.NewLine + "report 11015 = Faktúry", Output(() => Open(path).PrintExport()));
	}

	[Fact]
	public void EditReportOpensTheDesignerWithTheReport() {
		// The fake designer is a shell script named like the real executable, which records its
		// first argument in a file called opened. Because PATH is joined with a colon and the file
		// mode is set, this test runs only on Unix.
		string folder = Directory.CreateTempSubdirectory().FullName, designer = Path.Combine(folder, "ReportPro3.exe");
		File.WriteAllText(designer, "#!/bin/sh\necho \"$1\" > " + folder + "/opened\n");
		File.SetUnixFileMode(designer, UnixFileMode.UserRead | UnixFileMode.UserExecute);
		Environment.SetEnvironmentVariable("PATH", folder + ":" + Environment.GetEnvironmentVariable("PATH"));
		RP3RuntimeLibrary.Functions.EditReport("/data/zostava.rpt");
		Assert.Equal("/data/zostava.rpt\n", File.ReadAllText(folder + "/opened"));
	}

	[Fact]
	public void SqlServerOrMissingConnectionAndNieOrderByAreNotSet() {
		// A null connection and a null parameter array must not throw, and with no connection no
		// user (2013) is set.
		Assert.DoesNotContain("FAKTURY 2013", Output(() => new RP3Report(new ShellWindow("Účtovníctvo"), null, Report("FAKTURY\n"), "", "", "", "", "", null).Print()));
		// A SQLSERVER data source suppresses the data source name (2000), and an ORDER BY of "nie
		// zoradiť" suppresses sorting (2008), but the WHERE text is still set.
		string output = Output(() => Open(Report("FAKTURY\n"), "SQLSERVER", "nie zoradiť").Print());
		Assert.DoesNotContain("FAKTURY 2000", output);
		Assert.DoesNotContain("FAKTURY 2008", output);
		Assert.Contains("table FAKTURY 2004 = ROK=2026", output);
	}

	[Fact]
	public void ErrorsReachTheCaller() {
		string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rpt");
		Assert.Equal("Zostava - " + missing + " neexistuje.", Assert.Throws<Exception>(() => Open(missing)).Message);

		RP3Report report = Open(Report("FAKTURY\n"));
		// The first Preview is wrapped in Output only to swallow its text; the second call on the
		// same report must then fail as not ready.
		Output(() => report.Preview());
		Assert.StartsWith("Zostava nie je pripravená.\r\n\r\n", Assert.Throws<Exception>(() => report.Preview()).Message);

		// A file holding only a blank line has no data source, so the stub throws; the expected
		// message keeps the stub's first line up to its line break and ends in a blank line.
		string empty = Report("\n");
		Assert.Equal("No data source in report " + empty + ".\r\n\r\n", Assert.Throws<Exception>(() => Open(empty).Preview()).Message);
	}
}
