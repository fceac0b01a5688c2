/*
 * Runs DotExport end to end on tickets whose in_Dot run list points at 1-bit TIFF plates that the
 * tests write, then checks the files written: compression, names, folders, previews,
 * low-resolution copies, and the errors that fail a job. Ticket puts the OutputParams element
 * after the run list. Plate writes a 64 by 48 plate and returns its FileSpec element.
 */
using System;
using System.IO;
using System.Linq;
using BitMiracle.LibTiff.Classic;
using Founder.Brabetra.JTP.SimpleJTP.DotExport;
using Xunit;

public class DotExportTests
{
	static readonly string[] Cmyk = { "Cyan", "Magenta", "Yellow", "Black" };

	static string Ticket(string dir, string outputParams, params string[] specs)
	{
		return Job.Ticket(dir, "<RunList ID=\"in_Dot\">" + string.Concat(specs) + "</RunList><OutputParams " + outputParams + "/>");
	}

	/// <summary>
	/// By default a plate is one LZW page at 600 dpi, written to disk before its spec, so the tests
	/// can compare output with the source file.
	/// </summary>
	static string Plate(string dir, string name, string color, int jobNo, int dpi = 600, Compression compression = Compression.LZW, int pages = 1)
	{
		return Job.DotSpec(Job.Tiff(Path.Combine(dir, name), 64, 48, dpi, compression, pages), color, jobNo);
	}

	[Fact]
	public void TwoPagesOfCmykPlatesAreWrittenIntoEveryFolderAsG4()
	{
		string dir = Job.NewDir(), output;
		// Story plates are job 0 and have a two-page Black plate, while Ad plates are job 1 and
		// already G4. Four colors times two pages of output gives the 8 files per folder checked
		// below.
		var specs = Cmyk.Select(c => Plate(dir, "N1_Story_p0003_600_" + c + ".tif", c, 0, pages: c == "Black" ? 2 : 1))
			.Concat(Cmyk.Select(c => Plate(dir, "N1_Ad_p0004_600_" + c + ".tif", c, 1, compression: Compression.CCITTFAX4)));
		// Two folders are joined by "|". The pattern is XML-escaped, so the processor reads
		// <JobName>_<FileName>_<FullSepName>, which turns N1_Story_p0003_600_Cyan.tif into
		// Job1_Story_p0003_Cyan.tif.
		string ticket = Ticket(dir, "FZ_OutputPath=\"" + dir + "/a|" + dir + "/b\" FZ_TiffCompression=\"G4\" FZ_NameRule=\"rename\""
			+ " FZ_OutputName=\"&lt;JobName&gt;_&lt;FileName&gt;_&lt;FullSepName&gt;\"", specs.ToArray());

		Assert.Equal(0, Job.Run("DotExport", ticket, out output));

		foreach (string folder in new[] { "/a/", "/b/" })
		{
			Assert.Equal(8, Directory.GetFiles(dir + folder).Length);
			foreach (string color in Cmyk)
			{
				var source = Job.Pages(dir + "/N1_Story_p0003_600_" + color + ".tif");
				var written = Job.Pages(dir + folder + "Job1_Story_p0003_" + color + ".tif");
				Assert.Equal(source.Length, written.Length);
				for (int p = 0; p < source.Length; p++)
				{
					Assert.Equal(Compression.CCITTFAX4, written[p][2]);
					// Element 3 holds a page's decoded rows, so recompressing to G4 must leave
					// every row of every page unchanged.
					Assert.Equal(source[p][3], written[p][3]);
				}
				// A plate that is already G4 is expected to come out byte for byte as its source.
				Assert.Equal(File.ReadAllBytes(dir + "/N1_Ad_p0004_600_" + color + ".tif"), File.ReadAllBytes(dir + folder + "Job1_Ad_p0004_" + color + ".tif"));
			}
		}
	}

	[Fact]
	public void EmpPlatesAreScaledToLowResolutionOrExportedAsTheyAre()
	{
		string dir = Job.NewDir(), output;
		// A 1200 dpi plate holding TIFF data under an .emp name; each of the three runs below
		// takes a different route for it.
		string spec = Plate(dir, "N1_Story_p0003_1200_Cyan.emp", "Cyan", 0, 1200);

		Assert.Equal(0, Job.Run("DotExport", Ticket(dir, "FZ_LowResTiffVal=\"600\" FZ_TiffCompression=\"PackBits\"", spec), out output));
		// With no output path, the low-resolution copy goes under JobBmp/Job1 in the ticket's
		// folder, named after the source with .tif. Going from 1200 to 600 dpi halves 64 by 48 to
		// 32 by 24.
		var low = Job.Pages(dir + "/JobBmp/Job1/N1_Story_p0003_1200_Cyan.tif").Single();
		Assert.Equal(new object[] { 32, 24, Compression.PACKBITS }, low.Take(3));

		Assert.Equal(0, Job.Run("DotExport", Ticket(dir, "FZ_OutputPath=\"" + dir + "/high\" FZ_HighResTiff=\"true\"", spec), out output));
		// FZ_HighResTiff keeps the full size and the source's LZW compression.
		Assert.Equal(new object[] { 64, 48, Compression.LZW }, Job.Pages(dir + "/high/N1_Story_p0003_1200_Cyan.tif").Single().Take(3));

		Assert.Equal(0, Job.Run("DotExport", Ticket(dir, "FZ_OutputPath=\"" + dir + "/emp\" FZ_ExportEMP=\"true\"", spec), out output));
		Assert.Equal(File.ReadAllBytes(dir + "/N1_Story_p0003_1200_Cyan.emp"), File.ReadAllBytes(dir + "/emp/N1_Story_p0003_1200_Cyan.emp"));
	}

	[Fact]
	public void BrainNewNamesThePlatesByPageAndAddsPreviews()
	{
		string dir = Job.NewDir(), output;
		// With FZ_BrainNew, plates are named by page with a per-color extension: Cyan gives .3CX
		// and Black gives .3KX, while Gold, outside CMYK, keeps its color in the name and gets
		// .3SX.
		string ticket = Ticket(dir, "FZ_OutputPath=\"" + dir + "/out\" FZ_BrainNew=\"true\" FZ_BmpDPI=\"300\" FZ_NameRule=\"rename\""
			+ " FZ_OutputName=\"&lt;JobName&gt;_&lt;FileName&gt;_&lt;FullSepName&gt;\"",
			Plate(dir, "N1_Story_p0003_600_Cyan.tif", "Cyan", 0), Plate(dir, "N1_Story_p0003_600_Black.tif", "Black", 0),
			Plate(dir, "N1_Story_p0003_600_Gold.tif", "Gold", 0));

		Assert.Equal(0, Job.Run("DotExport", ticket, out output));

		foreach (string name in new[] { "Job1_Story_p0003.3CX", "Job1_Story_p0003.3KX", "Job1_Story_p0003_Gold.3SX" })
		{
			// Each plate keeps its 64 by 48 size, and its preview is scaled from 600 dpi to the
			// FZ_BmpDPI of 300, giving 32 by 24.
			Assert.Equal(new object[] { 64, 48 }, Job.Pages(dir + "/out/" + name).Single().Take(2));
			Assert.Equal(new object[] { 32, 24 }, Job.Pages(dir + "/out/Preview/" + name).Single().Take(2));
		}
	}

	[Fact]
	public void SimpleAndNumberedNamesFollowTheRuleAndTheRegistry()
	{
		string dir = Job.NewDir(), output;
		string[] specs = { Plate(dir, "N1_Story_p0003_600_Cyan.tif", "Cyan", 0), Plate(dir, "N1_Story_p0003_600_Black.tif", "Black", 0),
			Plate(dir, "N1_Ad_p0004_600_Cyan.tif", "Cyan", 1) };

		Assert.Equal(0, Job.Run("DotExport", Ticket(dir, "FZ_OutputPath=\"" + dir + "/simple\" FZ_NameRule=\"simple\"", specs), out output));
		// The simple rule drops only the leading "N1_" and keeps the resolution and the color.
		Assert.Equal(new[] { "Ad_p0004_600_Cyan.tif", "Story_p0003_600_Black.tif", "Story_p0003_600_Cyan.tif" },
			Directory.GetFiles(dir + "/simple").Select(Path.GetFileName).OrderBy(o => o));

		// The registry is shared by all tests, so the value is deleted in finally. While it is
		// set, the three plates are named by five-digit sequence numbers.
		Job.SetRegistry("DotExportNumberFileName", "true");
		try
		{
			Assert.Equal(0, Job.Run("DotExport", Ticket(dir, "FZ_OutputPath=\"" + dir + "/numbered\"", specs), out output));
		}
		finally
		{
			Job.SetRegistry("DotExportNumberFileName", null);
		}
		Assert.Equal(new[] { "00001.tif", "00002.tif", "00003.tif" }, Directory.GetFiles(dir + "/numbered").Select(Path.GetFileName).OrderBy(o => o));
	}

	[Fact]
	public void ClearDirtEmptiesTheJobFolderFirst()
	{
		string dir = Job.NewDir(), output;
		string spec = Plate(dir, "N1_A_600_Cyan.tif", "Cyan", 0);

		// With or without the job's sub-directory, the job folder is the one cleared and written.
		foreach (string subDirectory in new[] { "false", "true" })
		{
			string outDir = dir + "/out" + subDirectory;
			Directory.CreateDirectory(outDir + "/Job1");
			// A stale file from an earlier run; the assert below finds only the new plate, so the
			// clearing must have removed it.
			File.WriteAllText(outDir + "/Job1/old.tif", "from an earlier run");

			Job.SetRegistry("DotExporClearDirt", "true");
			try
			{
				Assert.Equal(0, Job.Run("DotExport", Ticket(dir, "FZ_OutputPath=\"" + outDir + "\" FZ_SubDirectoryEnable=\"" + subDirectory + "\"", spec), out output));
			}
			finally
			{
				Job.SetRegistry("DotExporClearDirt", null);
			}
			Assert.Equal(new[] { "N1_A_600_Cyan.tif" }, Directory.GetFiles(outDir + "/Job1").Select(Path.GetFileName));
		}
	}

	[Fact]
	public void MissingAndOversizePlatesAreReportedAndFailTheJob()
	{
		string dir = Job.NewDir(), output;
		string missing = dir + "/N1_A_600_Cyan.tif";
		Job.Tiff(dir + "/N1_A_600_Black.tif", 64, 48, 600, Compression.LZW);
		string ticket = Ticket(dir, "FZ_OutputPath=\"" + dir + "/out\"",
			Job.DotSpec(missing, "Cyan", 0), Job.DotSpec(dir + "/N1_A_600_Black.tif", "Black", 0, 600 * 61, 48));

		Assert.Equal(1, Job.Run("DotExport", ticket, out output));
		Assert.Contains("ERROR: " + Job.Text(typeof(DotProc), "NOEXIST_FILE", missing), output);
		Assert.Contains("ERROR: " + Job.Text(typeof(DotProc), "OverSize", dir + "/N1_A_600_Black.tif"), output);
		// Both problems are reported and the job fails before any output folder is created.
		Assert.False(Directory.Exists(dir + "/out"));
	}
}
