// Stand-in for the workflow host's SDK (Founder.Brabetra.JTP.SimpleJTP and the namespaces beside
// it): the processors' base classes and the host's plug-ins, only as far as they are called.
// Not the maker's code.
using System;
using System.IO;
using Founder.Brabetra.JTP.SimpleJTP.JM;
using Founder.Interop;
using Founder.Workflow.Document;
using Founder.Workflow.JobTicket;
using Founder.Workflow.Process;

namespace Founder.Brabetra.JTP.SimpleJTP
{
	/// <summary>
	/// A job ticket processor as the host drives it: Start (Init, then the Slave starts), Run for
	/// each operation, Stop.
	/// </summary>
	public abstract class SimpleJTP
	{
		int result;

		public IProcessHost Slave { get; protected set; }

		/// <summary>The stand-in host has no dongle.</summary>
		public uint DongleID
		{
			get { return 0; }
		}

		public void Start()
		{
			Init();
			Slave.Start();
		}

		/// <summary>Runs one operation; 0 when its job succeeded.</summary>
		public int Run(IOper oper)
		{
			RunOP(oper);
			return result;
		}

		public void Stop()
		{
			StopJTP();
		}

		protected abstract void Init();
		protected abstract void RunOP(IOper iOper);

		protected virtual void StopJTP()
		{
			Slave.Shutdown();
			Extension.UnloadResource(Slave);
		}

		/// <summary>Reports where and what runs (%1 is the machine), then runs the operation on the Slave.</summary>
		protected void RunOP(IOper iOper, string running, string name, string paramError)
		{
			Slave.Signal.Raise(new MessageArgs { Type = MessageType.INFO, Text = running.Replace("%1", Environment.MachineName) });
			Slave.Signal.Raise(new MessageArgs { Type = MessageType.INFO, Text = name });
			result = Slave.Process(new OperItem(iOper), paramError);
		}
	}

	public struct SimpleProcItem
	{
		public object param;
	}

	public interface ISimpleProc
	{
		int Process(SimpleHost hold, ref SimpleProcItem item);
	}

	/// <summary>What a simple processor is given of its host: messages and the COM host.</summary>
	public class SimpleHost
	{
		readonly IProcessHost host;

		public SimpleHost(IProcessHost host)
		{
			this.host = host;
			COMHost = COMActivator.CreateExeHost();
		}

		public IComHost COMHost { get; private set; }

		public void Report(string text, MessageType type)
		{
			host.Signal.Raise(new MessageArgs { Type = type, Text = text });
		}
	}

	public class SimpleProc
	{
		readonly SimpleHost hold;

		public SimpleProc(SimpleHost hold, ref SimpleProcItem item)
		{
			this.hold = hold;
		}

		/// <summary>The message types under the names that the processors use.</summary>
		public static class MessageType
		{
			public const Founder.Workflow.JobTicket.MessageType ERROR = Founder.Workflow.JobTicket.MessageType.ERROR;
			public const Founder.Workflow.JobTicket.MessageType error = Founder.Workflow.JobTicket.MessageType.ERROR;
			public const Founder.Workflow.JobTicket.MessageType Information = Founder.Workflow.JobTicket.MessageType.INFO;
		}

		protected IComHost COMHost
		{
			get { return hold.COMHost; }
		}

		public void ReportMsg(string text, Founder.Workflow.JobTicket.MessageType type)
		{
			hold.Report(text, type);
		}

		/// <summary>
		/// Copies the source into every folder under the name given, creating the folder; unless
		/// overrideName, a name that is taken gets "_0001", "_0002"... Returns 1 when a copy failed, else 0.
		/// </summary>
		public int CopyFile2MultiPath(string[] folders, string source, string name, bool overrideName)
		{
			int ret = 0;
			foreach (string folder in folders)
			{
				try
				{
					Directory.CreateDirectory(folder);
					string dest = Path.Combine(folder, name);
					for (int n = 1; !overrideName && File.Exists(dest); n++)
						dest = Path.Combine(folder, string.Format("{0}_{1:D4}{2}", Path.GetFileNameWithoutExtension(name), n, Path.GetExtension(name)));
					File.Copy(source, dest, overrideName);
				}
				catch (Exception e)
				{
					ReportMsg(e.Message, MessageType.ERROR);
					ret = 1;
				}
			}
			return ret;
		}
	}
}

namespace Founder.Brabetra.JTP.SimpleJTP.JM
{
	public enum ItemStatus
	{
		Success,
		Failed
	}

	/// <summary>Raised by the host for each processed work item.</summary>
	public class PDFProductArgs : EventArgs
	{
		public ItemStatus Result;
		public IDocItem Product;
		public IWorkItem Work;
	}

	/// <summary>A product made one to one from a work item.</summary>
	public class Product121Args : EventArgs
	{
		public IDocItem Product;
		public IWorkItem Work;
	}
}

namespace Founder.Brabetra.JTP.SimpleJTP.JDF
{
	/// <summary>A page-description file.</summary>
	[Serializable]
	public class PdlFile
	{
		public string PathName { get; protected set; }

		public string FileName
		{
			get { return Path.GetFileName(PathName); }
		}
	}

	/// <summary>A PDF file and the page numbers that it stands for.</summary>
	[Serializable]
	public class PDFFile : PdlFile, IDocItem
	{
		public PDFFile(string pathName, int[] pages)
		{
			PathName = pathName;
			Pages = pages;
		}

		public int[] Pages { get; private set; }

		public static PDFFile Create(string pathName, int[] pages)
		{
			return new PDFFile(pathName, pages);
		}
	}

	public abstract class BasePDFParam : BaseParam<PDFFile>
	{
		public override string SourcePathName
		{
			get { return Source.PathName; }
		}

		public override string SourceFileName
		{
			get { return Source.FileName; }
		}

		public override string DestPathName
		{
			get { return Destination.PathName; }
		}

		public override string DestFileName
		{
			get { return Destination.FileName; }
		}
	}
}

namespace Founder.Brabetra.JTP
{
	/// <summary>
	/// Plug-ins of the host that the processors install. The stand-in host does their work itself
	/// (ProcessHost: the run, its catch, the messages and the work items), so they add nothing.
	/// </summary>
	public class HostPlugin : IPlugin
	{
		public void Install(IPlugSite site)
		{
		}
	}

	public class FailSafe : HostPlugin
	{
	}

	public class ProcessingEntry : HostPlugin
	{
	}

	public class PIMsgReporter : HostPlugin
	{
	}

	public class PISimpleprocMsg : HostPlugin
	{
	}

	public class PIWorkItem : HostPlugin
	{
	}
}
