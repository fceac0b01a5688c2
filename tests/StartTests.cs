/*
 * Runs each processor once through Program.Main on a minimal ticket and checks the start-up
 * messages taken from its resources. It also checks that a failing parameter step reports
 * Param_Error and exits with 1.
 */
using System;
using System.IO;
using BitMiracle.LibTiff.Classic;
using Founder.Brabetra.JTP.SimpleJTP.DotExport;
using Founder.Brabetra.JTP.SimpleJTP.PDFExport;
using Xunit;

public class StartTests
{
	[Fact]
	public void EachProcessorRunsATicketFromTheStart()
	{
		string dir = Job.NewDir(), output;
		Job.Tiff(dir + "/N1_Story_p0003_600_Cyan.tif", 64, 48, 600, Compression.LZW);
		string dots = Job.Ticket(dir, "<RunList ID=\"in_Dot\">" + Job.DotSpec(dir + "/N1_Story_p0003_600_Cyan.tif", "Cyan", 0)
			+ "</RunList><OutputParams FZ_OutputPath=\"" + dir + "/tif\"/>");

		Assert.Equal(0, Job.Run("DotExport", dots, out output));
		// Running_On is expected with %1 replaced by the machine name, as SimpleJTP.RunOP raises
		// it.
		Assert.Contains("INFO: " + Job.Text(typeof(DotProc), "Running_On").Replace("%1", Environment.MachineName), output);
		Assert.Contains("INFO: " + Job.Text(typeof(DotProc), "ProcessorName"), output);
		Assert.Contains("INFO: " + Job.Text(typeof(DotProc), "SRCFILE_SUC", dir + "/N1_Story_p0003_600_Cyan.tif"), output);
		Assert.True(File.Exists(dir + "/tif/N1_Story_p0003_600_Cyan.tif"));

		// Only a PDF header and some text, yet the run succeeds and copies the file as it is.
		File.WriteAllText(dir + "/N1_Story_p0003.pdf", "%PDF-1.4 as it is");
		string pdf = Job.Ticket(dir, Job.PageRunList("", dir + "/N1_Story_p0003.pdf", 3) + "<ExportRealmParams FZ_OutputNewName=\"&lt;FileName&gt;\" FZ_ExportPDFPath=\"" + dir + "/pdf\"/>");

		Assert.Equal(0, Job.Run("PDFExport", pdf, out output));
		Assert.Contains("INFO: " + Job.Text(typeof(PDFExportProc), "ProcessorName"), output);
		Assert.Contains("PRODUCT: " + dir + "/N1_Story_p0003.pdf", output);
		// The pattern <FileName> alone turns N1_Story_p0003.pdf into Story.pdf.
		Assert.Equal("%PDF-1.4 as it is", File.ReadAllText(dir + "/pdf/Story.pdf"));
	}

	[Fact]
	public void AParameterStepThatThrowsReportsParamErrorAndFails()
	{
		string dir = Job.NewDir(), output;
		// The ticket has no OutputParams and the plate file is never written. The run's failure is
		// reported as the Param_Error text that RunOP hands to the host.
		string ticket = Job.Ticket(dir, "<RunList ID=\"in_Dot\">" + Job.DotSpec(dir + "/N1_A_600_Cyan.tif", "Cyan", 0) + "</RunList>");

		Assert.Equal(1, Job.Run("DotExport", ticket, out output));
		Assert.Contains("ERROR: " + Job.Text(typeof(DotProc), "Param_Error"), output);
	}
}
