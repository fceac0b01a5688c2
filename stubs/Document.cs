// Stand-in for the workflow host's SDK (Founder.Workflow and its document namespaces): only the
// members that the two processors and the stand-in host call. Not the maker's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Founder.Workflow.Document
{
	/// <summary>One operation that the host hands a processor: its job ticket and the host's answers.</summary>
	public interface IOper
	{
		XmlDocument Jdf { get; }
		string TicketPath { get; }

		/// <summary>Non-zero when a plate of w x h inches may not be converted on this host; bH: in high resolution.</summary>
		int ReportConvert(float fParamW, float fParamH, bool bH);
	}

	/// <summary>The stand-in host's operation, read from a JDF file.</summary>
	public class JdfOper : IOper
	{
		/// <summary>The largest plate side, in inches, that the stand-in host converts.</summary>
		public const float MaxPlateInches = 60;

		public JdfOper(string ticketPath)
		{
			TicketPath = ticketPath;
			Jdf = new XmlDocument();
			Jdf.Load(ticketPath);
		}

		public XmlDocument Jdf { get; private set; }
		public string TicketPath { get; private set; }

		/// <summary>The stand-in host has one maximum, for high and low resolution alike.</summary>
		public int ReportConvert(float fParamW, float fParamH, bool bH)
		{
			// The comparisons are false for NaN, so a size that is not a number is refused too.
			bool fits = fParamW <= MaxPlateInches && fParamH <= MaxPlateInches;
			return fits ? 0 : 1;
		}
	}

	/// <summary>The operation as the processors' plug-ins see it.</summary>
	public class OperItem
	{
		public OperItem(IOper oper)
		{
			Oper = oper;
		}

		public IOper Oper { get; private set; }
		public XmlDocument Jdf { get { return Oper.Jdf; } }
		public XmlElement Root { get { return Jdf.DocumentElement; } }
		public string JobName { get { return Root.GetAttribute("JobID"); } }
		public string NodeID { get { return Root.GetAttribute("ID"); } }
		public string JtpID { get { return Root.GetAttribute("JobPartID"); } }
	}

	public interface IDocItem
	{
	}

	public interface IDocData
	{
		Type DataType { get; }
	}

	public static class ProductItemAct
	{
		/// <summary>Makes a document item of a product's data.</summary>
		public static IDocItem Activate(IDocData data)
		{
			return new ProductItem { Data = data };
		}
	}

	class ProductItem : IDocItem
	{
		public IDocData Data;
	}

	public interface IParam<T>
	{
	}

	/// <summary>A processor's parameters for one divided work item.</summary>
	public abstract class BaseParam<T> : IParam<T> where T : class
	{
		T destination;

		public OperItem Oper { get; set; }
		public T Source { get; set; }
		public int DividedIndex { get; set; }
		public string JobName { get { return Oper.JobName; } }
		public string NodeID { get { return Oper.NodeID; } }
		public string JtpID { get { return Oper.JtpID; } }

		/// <summary>Dest(), worked out once: it may number the files that it names.</summary>
		public T Destination
		{
			get { return destination ?? (destination = Dest()); }
		}

		public abstract void ParseParam();
		public abstract T Dest();
		public abstract string SourcePathName { get; }
		public abstract string SourceFileName { get; }
		public abstract string DestPathName { get; }
		public abstract string DestFileName { get; }
	}

	/// <summary>One colour plate of a page: its separation and its file.</summary>
	[Serializable]
	public class PlateFile
	{
		public string Color { get; private set; }
		public string PathName { get; private set; }

		public static PlateFile New(string color, string pathName)
		{
			return new PlateFile { Color = color, PathName = pathName };
		}
	}

	/// <summary>A page of colour plates, one a separation, in the order they were added.</summary>
	[Serializable]
	public class TiffPage : JDF.ITiffPage
	{
		readonly List<PlateFile> plates = new List<PlateFile>();

		public string SourceFile { get; set; }

		public IEnumerable<string> Colors
		{
			get { return plates.Select(o => o.Color); }
		}

		public PlateFile this[string color]
		{
			get { return plates.First(o => o.Color == color); }
		}

		public bool HasColor(string color)
		{
			return plates.Any(o => o.Color == color);
		}

		public void AddPlate(PlateFile plate)
		{
			plates.RemoveAll(o => o.Color == plate.Color);
			plates.Add(plate);
		}

		Type IDocData.DataType
		{
			get { return typeof(JDF.ITiffPage); }
		}
	}
}

namespace Founder.Workflow.JDF
{
	public interface ITiffPage : Document.IDocData
	{
	}
}

namespace Founder.Workflow.JobTicket
{
	public enum MessageType
	{
		INFO,
		ERROR
	}

	/// <summary>A message that a job reports, as the host's signal carries it.</summary>
	public class MessageArgs : EventArgs
	{
		public MessageType Type;
		public string Text;
	}
}

namespace Founder.Workflow.DigiPress.JDF
{
	/// <summary>Services of the host by name.</summary>
	public static class CLRHost
	{
		/// <summary>The stand-in host's job folder, set for each operation it runs.</summary>
		internal static string JobFolder;

		/// <summary>"JobBmpPath" (jtpID, jobName): the job's folder for bitmaps.</summary>
		public static T HostSvc<T>(string name, params object[] args)
		{
			if (name != "JobBmpPath")
				throw new NotSupportedException(name);
			return (T)(object)System.IO.Path.Combine(JobFolder, (string)args[1]);
		}
	}
}

namespace Founder.Workflow.Resource
{
	/// <summary>PDFExportJTP.cs imports this namespace and calls nothing of it: this type only makes it exist.</summary>
	static class NamespaceHolder
	{
	}
}

namespace CommonJTP
{
	/// <summary>ITiffExport.cs imports this namespace and calls nothing of it: this type only makes it exist.</summary>
	static class NamespaceHolder
	{
	}
}
