/*
 * Runs PDFExport on in_Page run lists of PDFs made with PdfSharp, whose pages differ only in
 * width, so the page order of a merged file can be read back. Ticket appends the ExportRealmParams
 * element. The tests check copied bytes, naming options, merging into one PDF, a name clash on a
 * rerun, and two failures: no export path and an INX bundle.
 */
using System;
using System.IO;
using System.Linq;
using Founder.Brabetra.JTP.SimpleJTP.PDFExport;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

public class PDFExportTests
{
	/// <summary>A PDF with a page of each width, in points.</summary>
	static string Pdf(string path, params int[] widths)
	{
		using (var pdf = new PdfDocument())
		{
			foreach (int width in widths)
				pdf.AddPage().Width = PdfSharp.Drawing.XUnit.FromPoint(width);
			pdf.Save(path);
		}
		return path;
	}

	static string Ticket(string dir, string exportParams, string runList)
	{
		return Job.Ticket(dir, runList + "<ExportRealmParams " + exportParams + "/>");
	}

	[Fact]
	public void EachSourceFileIsCopiedIntoEveryFolderUnderItsNewName()
	{
		string dir = Job.NewDir(), output;
		string story = Pdf(dir + "/N1_Story_p0003.pdf", 200, 300), brochure = Pdf(dir + "/N1_Brochure.pdf", 400), cover = Pdf(dir + "/Cover.pdf", 500);
		// FZ_OverrideName overwrites a taken name instead of numbering it. The expected names
		// carry no page-number part, so story's pages 3 and 4 yield a single Job1_Story_p0003.pdf.
		string ticket = Ticket(dir, "FZ_ExportPDFPath=\"" + dir + "/x|" + dir + "/y\" FZ_OverrideName=\"true\""
			+ " FZ_OutputNewName=\"&lt;JobName&gt;_&lt;FileName&gt;_&lt;PageNo&gt;\"", Job.PageRunList("", story, 3, story, 4, brochure, 5, cover, 6));

		Assert.Equal(0, Job.Run("PDFExport", ticket, out output));

		Assert.Contains("PRODUCT: " + story, output);
		Assert.Contains("PRODUCT: " + brochure, output);
		foreach (string folder in new[] { "/x/", "/y/" })
		{
			// Four run-list entries come from three source files, so each folder gets three files.
			Assert.Equal(3, Directory.GetFiles(dir + folder).Length);
			Assert.Equal(File.ReadAllBytes(story), File.ReadAllBytes(dir + folder + "Job1_Story_p0003.pdf"));
			Assert.Equal(File.ReadAllBytes(brochure), File.ReadAllBytes(dir + folder + "Job1_Brochure.pdf"));
			// Cover.pdf has no "N1_" prefix, yet it still gets the Job1_ name.
			Assert.Equal(File.ReadAllBytes(cover), File.ReadAllBytes(dir + folder + "Job1_Cover.pdf"));
		}
	}

	[Fact]
	public void KeptAndOriginalFileNamesFollowTheirRules()
	{
		string dir = Job.NewDir(), output;
		string split = Pdf(dir + "/N1_Story_pdf_0012.pdf", 200), page = Pdf(dir + "/N1_Story_p0003.pdf", 200), cover = Pdf(dir + "/Cover.pdf", 200);

		// The kept name is the same whether the pattern ends in ".pdf" or not.
		foreach (string ext in new[] { ".pdf", "" })
		{
			// With FZ_KeepFileName and FZ_FileNameLen 3, N1_Story_pdf_0012.pdf becomes
			// Story_0012.pdf.
			Assert.Equal(0, Job.Run("PDFExport", Ticket(dir, "FZ_ExportPDFPath=\"" + dir + "/kept" + ext + "\" FZ_KeepFileName=\"true\" FZ_FileNameLen=\"3\""
				+ " FZ_ManyPages=\"true\" FZ_OutputNewName=\"&lt;NodeID&gt;_&lt;FileName&gt;" + ext + "\"", Job.PageRunList("", split, 12)), out output));
			Assert.Equal(new[] { "Story_0012.pdf" }, Directory.GetFiles(dir + "/kept" + ext).Select(Path.GetFileName));
		}

		Assert.Equal(0, Job.Run("PDFExport", Ticket(dir, "FZ_ExportPDFPath=\"" + dir + "/orig\" FZ_RetainOrigFileName=\"true\" FZ_ManyPages=\"true\"",
			Job.PageRunList("", page, 3, cover, 4)), out output));
		// FZ_RetainOrigFileName lowercases the name and drops "N1_": N1_Story_p0003.pdf becomes
		// story_p0003.pdf and Cover.pdf becomes cover.pdf.
		Assert.Equal(new[] { "cover.pdf", "story_p0003.pdf" }, Directory.GetFiles(dir + "/orig").Select(Path.GetFileName).OrderBy(o => o));
	}

	[Fact]
	public void MergedPagesGoIntoOnePdfAndARerunTakesAFreeName()
	{
		string dir = Job.NewDir(), output;
		string story = Pdf(dir + "/N1_Story_p0003.pdf", 200, 300), brochure = Pdf(dir + "/N1_Brochure.pdf", 400);
		Directory.CreateDirectory(dir + "/x");
		Directory.CreateDirectory(dir + "/y");
		string ticket = Ticket(dir, "FZ_ExportPDFPath=\"" + dir + "/x|" + dir + "/y\" FZ_ExportPDFMergePages=\"true\""
			+ " FZ_OutputNewName=\"&lt;JobName&gt;_&lt;FileName&gt;_&lt;PageNo&gt;\"", Job.PageRunList("", story, 3, story, 4, brochure, 5));

		Assert.Equal(0, Job.Run("PDFExport", ticket, out output));
		// Once a run has finished, the parser's COM host is expected to report 0 for PDFMerge.
		Assert.Equal(0U, PDFFileParser.COMHost.Exist("PDFMerge"));
		// The same ticket again: the merged name is now taken in both folders, so the rerun writes
		// Job1_Story_p0003_0001.pdf.
		Assert.Equal(0, Job.Run("PDFExport", ticket, out output));
		// A first file with no node ID in its name.
		string cover = Pdf(dir + "/Cover.pdf", 500);
		// With <JobName>_<NodeID>, a first file without a node ID yields just Job1.pdf, and its
		// pages follow run-list order: 500 points, then 400.
		Assert.Equal(0, Job.Run("PDFExport", Ticket(dir, "FZ_ExportPDFPath=\"" + dir + "/x\" FZ_ExportPDFMergePages=\"true\" FZ_OutputNewName=\"&lt;JobName&gt;_&lt;NodeID&gt;\"",
			Job.PageRunList("", cover, 1, brochure, 2)), out output));
		using (var merged = PdfReader.Open(dir + "/x/Job1.pdf", PdfDocumentOpenMode.Import))
			Assert.Equal(new[] { 500.0, 400.0 }, merged.Pages.Cast<PdfPage>().Select(o => Math.Round(o.Width.Point)));

		foreach (string folder in new[] { "/x/", "/y/" })
		{
			foreach (string name in new[] { "Job1_Story_p0003.pdf", "Job1_Story_p0003_0001.pdf" })
			{
				using (var merged = PdfReader.Open(dir + folder + name, PdfDocumentOpenMode.Import))
					Assert.Equal(new[] { 200.0, 300.0, 400.0 }, merged.Pages.Cast<PdfPage>().Select(o => Math.Round(o.Width.Point)));
			}
		}
	}

	[Fact]
	public void NoFolderOrAnInxBundleFailsTheJob()
	{
		string dir = Job.NewDir(), output;
		string story = Pdf(dir + "/N1_Story_p0003.pdf", 200);

		// An empty FZ_ExportPDFPath fails with exit code 1 and the IDS_NOPATH message.
		Assert.Equal(1, Job.Run("PDFExport", Ticket(dir, "FZ_ExportPDFPath=\"\"", Job.PageRunList("", story, 3)), out output));
		Assert.Contains("ERROR: " + Job.Text(typeof(PDFExportProc), "IDS_NOPATH"), output);

		// The descriptor is read from the host's job share \\<machine>\Jobs, which Mono reads at /Jobs.
		string bundle = Guid.NewGuid().ToString("N");
		Directory.CreateDirectory("/Jobs/" + bundle);
		try
		{
			File.WriteAllText("/Jobs/" + bundle + "/N1_Book.inx", "<Inx><FileAttribute Num=\"1\" TotalPages=\"2\" TimeStamp=\"20261214\">"
				+ "<Num1><Name>N1_Book.pdf</Name><PageNum>2</PageNum><PageRange>1 2</PageRange></Num1></FileAttribute></Inx>");
			foreach (string inx in new[] { "N1_Book.inx", "N1_Lost.inx" })
			{
				string runList = "<RunList ID=\"in_Page\"><Run><RunSeparation><LayoutElement ResType=\"7\"><FileSpec FileName=\"" + bundle + "/" + inx
					+ "\" ExportInx=\"1@1\"/></LayoutElement></RunSeparation></Run></RunList>";
				Assert.NotEqual(0, Job.Run("PDFExport", Ticket(dir, "FZ_ExportPDFPath=\"" + dir + "/x\"", runList), out output));
				// N1_Book.inx exists and fails with Export_Err. N1_Lost.inx does not exist and
				// fails without that message.
				Assert.Equal(inx == "N1_Book.inx", output.Contains("ERROR: " + Job.Text(typeof(PDFExportProc), "Export_Err")));
			}
		}
		finally
		{
			Directory.Delete("/Jobs/" + bundle, true);
		}
		// No run in this test created the export folder.
		Assert.False(Directory.Exists(dir + "/x"));
	}
}
