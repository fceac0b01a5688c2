// Stand-ins for the maker's native PDF components (Founder.PDF merging, Founder.Brabetra.PageInfoClass,
// the PDFToolBox of Founder.Brabetra.JTP.PDFSetup), doing their work with PDFsharp. Not the maker's code.
using System;
using System.Collections.Generic;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Founder.PDF
{
	public interface IMergedPage
	{
	}

	public interface IPDFMerging
	{
		void Create(string pathName);
		IMergedPage AppendPage2(string pathName, int page);
		void FinishAppend(ref IMergedPage page);
		void Close();
	}

	/// <summary>Merges pages of PDF files, in the order appended, into a new PDF that Close saves.</summary>
	public class PDFMergingClass : IPDFMerging, IDisposable
	{
		readonly Dictionary<string, PdfDocument> sources = new Dictionary<string, PdfDocument>();
		PdfDocument merged;
		string mergedPathName;

		class MergedPage : IMergedPage
		{
			public PdfPage Page;
		}

		public void Create(string pathName)
		{
			Dispose();
			merged = new PdfDocument();
			mergedPathName = pathName;
		}

		/// <summary>Page 1 is the first; null when the file has no such page.</summary>
		public IMergedPage AppendPage2(string pathName, int page)
		{
			PdfDocument source;
			if (!sources.TryGetValue(pathName, out source))
				sources[pathName] = source = PdfReader.Open(pathName, PdfDocumentOpenMode.Import);
			if (page < 1 || page > source.PageCount)
				return null;
			return new MergedPage { Page = source.Pages[page - 1] };
		}

		public void FinishAppend(ref IMergedPage page)
		{
			merged.AddPage(((MergedPage)page).Page);
			page = null;
		}

		/// <summary>Saves the merged PDF and releases the files; a merge with no page appended writes no file.</summary>
		public void Close()
		{
			if (merged.PageCount > 0)
				merged.Save(mergedPathName);
			Dispose();
		}

		public void Dispose()
		{
			foreach (var source in sources.Values)
				source.Dispose();
			sources.Clear();
			if (merged != null)
				merged.Dispose();
			merged = null;
		}
	}
}

namespace Founder.Brabetra
{
	/// <summary>Page information of an open PDF file.</summary>
	public class PageInfoClass
	{
		PdfDocument pdf;

		public void OpenPDF(string pathName)
		{
			pdf = PdfReader.Open(pathName, PdfDocumentOpenMode.Import);
		}

		/// <summary>No answer of the stand-in depends on the current page.</summary>
		public void SetCurPage(int page)
		{
		}

		public int GetPageCount()
		{
			return pdf.PageCount;
		}

		public void ClosePDF()
		{
			if (pdf != null)
				pdf.Dispose();
			pdf = null;
		}
	}
}

namespace Founder.Brabetra.JTP.PDFSetup
{
	public static class PDFToolBox
	{
		/// <summary>
		/// The decryption's password is derived from the host's dongle, and the stand-in host has
		/// none: this stand-in refuses every request (non-zero), whatever it holds.
		/// </summary>
		public static int PDF_DecryptInx(string actionXml)
		{
			return 1;
		}
	}
}

namespace Founder.DocGenWrapper
{
	/// <summary>PDFExportProc.cs imports this namespace and calls nothing of it: this type only makes it exist.</summary>
	static class NamespaceHolder
	{
	}
}
