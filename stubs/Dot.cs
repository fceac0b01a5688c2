// Stand-ins for the maker's native dot-file components (PageDot.Interop, DotExport.Interop,
// Founder.RIP.Local, Founder.OldDotExport), doing their work with LibTiff.NET. Here a dot file or
// an EMP file is a 1-bit TIFF of one page or more. Not the maker's code.
using System;
using System.IO;
using BitMiracle.LibTiff.Classic;
using Founder.Interop;
using Founder.RIP.Local;
using PageDot.Interop;

namespace Founder.RIP.Local
{
	/// <summary>TIFF compressions, numbered as the processors' parameters number them.</summary>
	public enum CompressMode
	{
		G3,
		G4,
		LZW,
		PackBits,
		None
	}

	/// <summary>A TIFF file to be written: where, how compressed, how scaled.</summary>
	public class TiffTarget
	{
		public string PathName;
		public CompressMode Mode;
		public double ScaleX = 1, ScaleY = 1;
	}

	public class ImageUtilsClass
	{
		public object CreateTIF(string pathName, CompressMode mode)
		{
			return new TiffTarget { PathName = pathName, Mode = mode };
		}

		/// <summary>The target with what is written into it scaled by sx, sy (mode 0: nearest pixel, the only one).</summary>
		public object Scale1b(float sx, float sy, int mode, object target)
		{
			var tiff = (TiffTarget)target;
			return new TiffTarget { PathName = tiff.PathName, Mode = tiff.Mode, ScaleX = tiff.ScaleX * sx, ScaleY = tiff.ScaleY * sy };
		}
	}

	/// <summary>One page of a 1-bit TIFF, its rows packed eight pixels a byte.</summary>
	class BitPage
	{
		static readonly Compression[] Compressions =
		{
			Compression.CCITTFAX3, Compression.CCITTFAX4, Compression.LZW, Compression.PACKBITS, Compression.NONE
		};

		public int Width, Height, Bits;
		public Compression Compression;
		public Photometric Photometric;
		public float XRes, YRes;
		public byte[][] Rows;

		public CompressMode Mode
		{
			get { return (CompressMode)Array.IndexOf(Compressions, Compression); }
		}

		static int Field(Tiff tif, TiffTag tag, int def)
		{
			FieldValue[] v = tif.GetField(tag);
			return v == null ? def : v[0].ToInt();
		}

		static float FloatField(Tiff tif, TiffTag tag)
		{
			FieldValue[] v = tif.GetField(tag);
			return v == null ? 0 : v[0].ToFloat();
		}

		/// <summary>The current page; its rows only when withRows.</summary>
		public static BitPage Read(Tiff tif, bool withRows)
		{
			var page = new BitPage
			{
				Width = Field(tif, TiffTag.IMAGEWIDTH, 0),
				Height = Field(tif, TiffTag.IMAGELENGTH, 0),
				Bits = Field(tif, TiffTag.BITSPERSAMPLE, 1),
				Compression = (Compression)Field(tif, TiffTag.COMPRESSION, (int)Compression.NONE),
				Photometric = (Photometric)Field(tif, TiffTag.PHOTOMETRIC, (int)Photometric.MINISWHITE),
				XRes = FloatField(tif, TiffTag.XRESOLUTION),
				YRes = FloatField(tif, TiffTag.YRESOLUTION)
			};
			if (withRows)
			{
				page.Rows = new byte[page.Height][];
				for (int y = 0; y < page.Height; y++)
				{
					page.Rows[y] = new byte[tif.ScanlineSize()];
					tif.ReadScanline(page.Rows[y], y);
				}
			}
			return page;
		}

		public static BitPage Read(string pathName, bool withRows)
		{
			using (Tiff tif = Open(pathName, "r"))
				return Read(tif, withRows);
		}

		public static Tiff Open(string pathName, string mode)
		{
			Tiff tif = Tiff.Open(pathName, mode);
			if (tif == null)
				throw new IOException("Cannot open TIFF file " + pathName);
			return tif;
		}

		/// <summary>The rectangle x, y, w, h of this page, scaled by sx, sy to the nearest pixel.</summary>
		public BitPage Scale(int x, int y, int w, int h, double sx, double sy)
		{
			int width = Math.Max(1, (int)Math.Round(w * sx)), height = Math.Max(1, (int)Math.Round(h * sy));
			var scaled = new BitPage
			{
				Width = width, Height = height, Bits = 1, Compression = Compression, Photometric = Photometric,
				XRes = (float)(XRes * sx), YRes = (float)(YRes * sy), Rows = new byte[height][]
			};
			for (int j = 0; j < height; j++)
			{
				byte[] src = Rows[y + Math.Min(h - 1, (int)(j / sy))];
				byte[] dst = scaled.Rows[j] = new byte[(width + 7) / 8];
				for (int i = 0; i < width; i++)
				{
					int sxBit = x + Math.Min(w - 1, (int)(i / sx));
					if ((src[sxBit >> 3] & (0x80 >> (sxBit & 7))) != 0)
						dst[i >> 3] |= (byte)(0x80 >> (i & 7));
				}
			}
			return scaled;
		}

		/// <summary>Writes this page as the next page of the file.</summary>
		public void Write(Tiff tif, CompressMode mode)
		{
			tif.SetField(TiffTag.IMAGEWIDTH, Width);
			tif.SetField(TiffTag.IMAGELENGTH, Height);
			tif.SetField(TiffTag.BITSPERSAMPLE, 1);
			tif.SetField(TiffTag.SAMPLESPERPIXEL, 1);
			tif.SetField(TiffTag.PHOTOMETRIC, Photometric);
			tif.SetField(TiffTag.COMPRESSION, Compressions[(int)mode]);
			tif.SetField(TiffTag.ROWSPERSTRIP, Height);
			tif.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
			if (XRes > 0 && YRes > 0)
			{
				tif.SetField(TiffTag.XRESOLUTION, XRes);
				tif.SetField(TiffTag.YRESOLUTION, YRes);
				tif.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
			}
			for (int y = 0; y < Height; y++)
				tif.WriteScanline(Rows[y], y);
			tif.WriteDirectory();
		}
	}
}

namespace PageDot.Interop
{
	public struct PageDotInfo
	{
		public uint Width;
		public uint Height;
		public CompressMode CompressMode;
	}

	/// <summary>An open dot or EMP file.</summary>
	public interface IPageDot
	{
		/// <summary>1 when the file is not a 1-bit image, which cannot be written as a TIFF plate.</summary>
		int PEPFile();
		PageDotInfo DotInfo();
		PageDotInfo DotInfo2();

		/// <summary>Writes the rectangle x, y, w, h of the first page into the target of ImageUtilsClass.</summary>
		void RectOut(object target, int x, int y, int w, int h);
	}

	class PageDot : IPageDot
	{
		readonly string pathName;
		BitPage header;

		public PageDot(string pathName)
		{
			this.pathName = pathName;
		}

		/// <summary>The first page without its rows, read once for the open file.</summary>
		BitPage Header
		{
			get { return header ?? (header = BitPage.Read(pathName, false)); }
		}

		public int PEPFile()
		{
			return Header.Bits == 1 ? 0 : 1;
		}

		public PageDotInfo DotInfo()
		{
			return DotInfo2();
		}

		/// <summary>The first page's size and compression (-1 for one that CompressMode does not name).</summary>
		public PageDotInfo DotInfo2()
		{
			return new PageDotInfo { Width = (uint)Header.Width, Height = (uint)Header.Height, CompressMode = Header.Mode };
		}

		public void RectOut(object target, int x, int y, int w, int h)
		{
			var tiff = (TiffTarget)target;
			BitPage page = BitPage.Read(pathName, true).Scale(x, y, w, h, tiff.ScaleX, tiff.ScaleY);
			using (Tiff tif = BitPage.Open(tiff.PathName, "w"))
				page.Write(tif, tiff.Mode);
		}
	}
}

namespace DotExport.Interop
{
	public interface IDotFileHandler
	{
		OpenedDot OpenDot(string pathName);
	}

	public class DotFileHandler : IDotFileHandler
	{
		public OpenedDot OpenDot(string pathName)
		{
			return new OpenedDot(new PageDot.Interop.PageDot(pathName));
		}
	}

	/// <summary>An open dot file and the COM host of its tools; Dispose closes both.</summary>
	public class OpenedDot : IDisposable
	{
		internal OpenedDot(IPageDot instance)
		{
			Instance = instance;
			Host = COMActivator.CreateExeHost();
		}

		public IPageDot Instance { get; private set; }
		public IComHost Host { get; private set; }

		public void Dispose()
		{
			Host.Shutdown();
		}
	}
}

namespace Founder.OldDotExport
{
	public interface IDotProcess
	{
		void GetTotalPage(string pathName, ref int total);

		/// <summary>Appends the pages from..total-1 (0 is the first) of the source to the target, in the target's compression.</summary>
		void MergeTwoTiff(string target, int from, string source, int total);

		/// <summary>Writes a preview of the TIFF's first page at dpi.</summary>
		void GenPreview4BrainNew(string tiff, string preview, int dpi);
	}

	public class DotProcessClass : IDotProcess
	{
		public void GetTotalPage(string pathName, ref int total)
		{
			using (Tiff tif = BitPage.Open(pathName, "r"))
				total = tif.NumberOfDirectories();
		}

		public void MergeTwoTiff(string target, int from, string source, int total)
		{
			CompressMode mode = BitPage.Read(target, false).Mode;
			using (Tiff src = BitPage.Open(source, "r"))
			using (Tiff dst = BitPage.Open(target, "a"))
			{
				for (int i = from; i < total; i++)
				{
					src.SetDirectory((short)i);
					BitPage.Read(src, true).Write(dst, mode);
				}
			}
		}

		public void GenPreview4BrainNew(string tiff, string preview, int dpi)
		{
			BitPage page = BitPage.Read(tiff, true);
			double scale = page.XRes > 0 && dpi > 0 ? dpi / page.XRes : 1;
			using (Tiff tif = BitPage.Open(preview, "w"))
				page.Scale(0, 0, page.Width, page.Height, scale, scale).Write(tif, CompressMode.None);
		}
	}
}
