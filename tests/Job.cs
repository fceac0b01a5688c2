using System;
using System.IO;
using System.Linq;
using System.Resources;
using BitMiracle.LibTiff.Classic;
using Xunit;

// The registry, the host's services and the processors' static state are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Inputs made for a test, and the start run on them.</summary>
static class Job
{
	public static string NewDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "jtp" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>The example's start on a ticket: its exit code, and what it printed.</summary>
	public static int Run(string processor, string ticket, out string output)
	{
		var writer = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(writer);
		try
		{
			return Program.Main(new[] { processor, ticket });
		}
		finally
		{
			Console.SetOut(console);
			output = writer.ToString();
		}
	}

	public static string Ticket(string dir, string resources)
	{
		string ticket = Path.Combine(dir, "ticket.jdf");
		File.WriteAllText(ticket, "<JDF ID=\"N1\" JobID=\"Job1\" JobPartID=\"JTP1\"><ResourcePool>" + resources + "</ResourcePool></JDF>");
		return ticket;
	}

	public static string DotSpec(string path, string color, int jobNo, int width = 64, int height = 48)
	{
		return string.Format("<LayoutElement><FileSpec FileName=\"{0}\" SeparationName=\"{1}\" JobNo=\"{2}\" Width=\"{3}\" Height=\"{4}\"/></LayoutElement>", path, color, jobNo, width, height);
	}

	/// <summary>An in_Page run list of (file, page number) pairs; the first layout element gets the extra attributes.</summary>
	public static string PageRunList(string firstLayout, params object[] filesAndPages)
	{
		string runs = "";
		for (int i = 0; i < filesAndPages.Length; i += 2)
			runs += string.Format("<Run><RunSeparation><LayoutElement FZ_PageNo=\"{1}\" {2}><FileSpec FileName=\"{0}\"/></LayoutElement></RunSeparation></Run>",
				filesAndPages[i], filesAndPages[i + 1], i == 0 ? firstLayout : "");
		return "<RunList ID=\"in_Page\">" + runs + "</RunList>";
	}

	public static string Text(Type processor, string name, params object[] args)
	{
		string text = new ResourceManager(processor.Namespace + ".Resource", processor.Assembly).GetString(name);
		return string.Format(text, args);
	}

	public static void SetRegistry(string name, string value)
	{
		using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Founder\Brabetra"))
		{
			if (value == null)
				key.DeleteValue(name, false);
			else
				key.SetValue(name, value);
		}
	}

	/// <summary>A 1-bit TIFF whose pages each have their own pattern.</summary>
	public static string Tiff(string path, int width, int height, int dpi, Compression compression, int pages = 1)
	{
		using (var tif = BitMiracle.LibTiff.Classic.Tiff.Open(path, "w"))
		{
			for (int p = 0; p < pages; p++)
			{
				tif.SetField(TiffTag.IMAGEWIDTH, width);
				tif.SetField(TiffTag.IMAGELENGTH, height);
				tif.SetField(TiffTag.BITSPERSAMPLE, 1);
				tif.SetField(TiffTag.SAMPLESPERPIXEL, 1);
				tif.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
				tif.SetField(TiffTag.COMPRESSION, compression);
				tif.SetField(TiffTag.ROWSPERSTRIP, height);
				tif.SetField(TiffTag.XRESOLUTION, (float)dpi);
				tif.SetField(TiffTag.YRESOLUTION, (float)dpi);
				tif.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
				for (int y = 0; y < height; y++)
					tif.WriteScanline(Enumerable.Range(0, (width + 7) / 8).Select(x => (byte)(x * 37 + y * 11 + p * 101)).ToArray(), y);
				tif.WriteDirectory();
			}
		}
		return path;
	}

	/// <summary>Each page of a TIFF: width, height, compression, then its rows.</summary>
	public static object[][] Pages(string path)
	{
		using (var tif = BitMiracle.LibTiff.Classic.Tiff.Open(path, "r"))
		{
			return Enumerable.Range(0, tif.NumberOfDirectories()).Select(p =>
			{
				tif.SetDirectory((short)p);
				int height = tif.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
				var rows = Enumerable.Range(0, height).Select(y =>
				{
					var row = new byte[tif.ScanlineSize()];
					tif.ReadScanline(row, y);
					return row;
				});
				return new object[] { tif.GetField(TiffTag.IMAGEWIDTH)[0].ToInt(), height, (Compression)tif.GetField(TiffTag.COMPRESSION)[0].ToInt(), rows.ToArray() };
			}).ToArray();
		}
	}
}
