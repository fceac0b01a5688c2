// Stand-in for the workflow host's SDK (Founder.Workflow and Founder.Workflow.Process): plug-ins,
// filters and the host's run, only as far as the two processors call them. Not the maker's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Founder.Brabetra.JTP.SimpleJTP;
using Founder.Brabetra.JTP.SimpleJTP.JM;
using Founder.Collections;
using Founder.Workflow.DigiPress.JDF;
using Founder.Workflow.Document;
using Founder.Workflow.JobTicket;
using Founder.Workflow.Process;

namespace Founder.Workflow
{
	/// <summary>Values of a step or of a work item, by type.</summary>
	public class ContextDict : Dictionary<Type, object>
	{
		public T Find<T>()
		{
			return ServiceHubExtension.Find<T>(this);
		}
	}

	public interface IFilter
	{
	}

	/// <summary>Runs first for each work item: puts the processor in its context.</summary>
	public class InitFilter : IFilter
	{
		public virtual void Init(IWorkItem item, ContextDict ctx)
		{
		}
	}

	/// <summary>Runs after the init filters, in order of Ordinal: gives the work item its parameters.</summary>
	public class Filter : IFilter
	{
		public virtual int Ordinal
		{
			get { return 0; }
		}

		public virtual void Param(IWorkItem item, ContextDict ctx, ref SimpleProcItem param)
		{
		}
	}
}

namespace Founder.Workflow.Process
{
	public interface IPlugSite
	{
		void RegisterActSink(IPluginInit sink);
	}

	public interface IPlugin
	{
		void Install(IPlugSite site);
	}

	public interface IPluginInit
	{
		void Initiate(IProcessHost host);
		void Shutdown(IProcessHost host);
	}

	public interface IProcessHost : IPlugSite
	{
		event EventHandler Starting;
		Signal Signal { get; }
		FilterSet Filters();
		void Install(IPlugin plugin);
		void Start();
		int Process(OperItem oper, string paramError);
		void Shutdown();
	}

	public interface IWorkItem
	{
		ContextDict StepDict();
		void DocItemData<T>(out T data);
		T FindOrigin<T>() where T : class;
	}

	public interface IDividedWorkItem : IWorkItem
	{
		long DivideIndex { get; }
	}

	public interface IDivideOper<T>
	{
		IEnumerable<T> Divide(IWorkItem item, OperItem oper);
	}

	interface IWorkDivider
	{
		IEnumerable<WorkItem> Divide(WorkItem job, OperItem oper);
	}

	/// <summary>Divides an operation one to one: a work item for each document that the registered IDivideOper gives.</summary>
	public class DivideOper121<T> : IPluginInit, IWorkDivider where T : class
	{
		readonly int firstIndex;
		IProcessHost host;

		public DivideOper121(int firstIndex)
		{
			this.firstIndex = firstIndex;
		}

		public void Initiate(IProcessHost host)
		{
			this.host = host;
			host.Filters().Feature<IWorkDivider>(this);
		}

		public void Shutdown(IProcessHost host)
		{
		}

		IEnumerable<WorkItem> IWorkDivider.Divide(WorkItem job, OperItem oper)
		{
			return host.Filters().Feature<IDivideOper<T>>().Divide(job, oper)
				.Select((doc, i) => new WorkItem(job.StepDict(), doc, firstIndex + i));
		}
	}

	class WorkItem : IDividedWorkItem
	{
		readonly ContextDict step;

		public WorkItem(ContextDict step, object doc, long divideIndex)
		{
			this.step = step;
			Doc = doc;
			DivideIndex = divideIndex;
		}

		public object Doc { get; private set; }
		public long DivideIndex { get; private set; }

		public ContextDict StepDict()
		{
			return step;
		}

		public void DocItemData<T>(out T data)
		{
			var product = Doc as ProductItem;
			data = (T)(product != null ? product.Data : Doc);
		}

		public T FindOrigin<T>() where T : class
		{
			return Doc as T;
		}
	}

	/// <summary>The host's features, by type, and its chain of filters.</summary>
	public class FilterSet
	{
		readonly Dictionary<Type, object> features = new Dictionary<Type, object>();
		internal readonly List<IFilter> Chained = new List<IFilter>();

		public void Feature<T>(T feature)
		{
			features[typeof(T)] = feature;
		}

		public T Feature<T>()
		{
			return (T)features[typeof(T)];
		}
	}

	public static class FilterChain
	{
		public static void Chain<T>(this FilterSet filters, T filter) where T : IFilter
		{
			filters.Chained.Add(filter);
		}

		/// <summary>The stand-in host wraps no input, so it has nothing to install.</summary>
		public static void InstallFilter<TInput, TFilter>(this IProcessHost host) where TFilter : TInput, new()
		{
		}

		public static void Install(this IProcessHost host, IPluginInit plugin)
		{
			host.RegisterActSink(plugin);
		}
	}

	public interface IWrapInputV
	{
	}

	public class WrapConsumer : IWrapInputV
	{
	}

	public class WrapProgress : IWrapInputV
	{
	}

	/// <summary>Events of a host, by the type of their arguments.</summary>
	public class Signal
	{
		readonly List<Delegate> handlers = new List<Delegate>();

		public void Connect<T>(EventHandler<T> handler)
		{
			handlers.Add(handler);
		}

		public void Disconnect<T>(EventHandler<T> handler)
		{
			handlers.Remove(handler);
		}

		public void Raise<T>(T args)
		{
			foreach (var handler in handlers.OfType<EventHandler<T>>().ToArray())
				handler(this, args);
		}
	}

	public static class ProcessingExAct
	{
		public static IProcessHost Activate()
		{
			return new ProcessHost();
		}
	}

	public static class Processing
	{
		/// <summary>The stand-in host loads no resources, so there is nothing to base on them.</summary>
		public static void ResourceBasedV(IProcessHost host)
		{
		}
	}

	/// <summary>
	/// The stand-in host: its plug-ins' sinks start with it; each operation is divided into work
	/// items, and each item goes through the init filters, the parameter filters and its processor.
	/// </summary>
	class ProcessHost : IProcessHost
	{
		readonly List<IPluginInit> sinks = new List<IPluginInit>();
		readonly FilterSet filters = new FilterSet();
		readonly SimpleHost simpleHost;

		public ProcessHost()
		{
			Signal = new Signal();
			simpleHost = new SimpleHost(this);
		}

		public event EventHandler Starting;
		public Signal Signal { get; private set; }

		public FilterSet Filters()
		{
			return filters;
		}

		public void Install(IPlugin plugin)
		{
			plugin.Install(this);
		}

		public void RegisterActSink(IPluginInit sink)
		{
			sinks.Add(sink);
		}

		public void Start()
		{
			foreach (var sink in sinks)
				sink.Initiate(this);
			if (Starting != null)
				Starting(this, EventArgs.Empty);
		}

		/// <summary>Returns 0 when every work item succeeded, else the last failing result.</summary>
		public int Process(OperItem oper, string paramError)
		{
			CLRHost.JobFolder = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(oper.Oper.TicketPath)), "JobBmp");
			var step = new ContextDict();
			step[typeof(OperItem)] = oper;
			int result = 0;
			try
			{
				foreach (var item in filters.Feature<IWorkDivider>().Divide(new WorkItem(step, null, 0), oper))
				{
					int ret = Process(item, paramError);
					Signal.Raise(new PDFProductArgs
					{
						Result = ret == 0 ? ItemStatus.Success : ItemStatus.Failed,
						Product = (IDocItem)item.Doc,
						Work = item
					});
					if (ret != 0)
						result = ret;
				}
			}
			catch (Exception e)
			{
				simpleHost.Report(e.Message, MessageType.ERROR);
				return 1;
			}
			return result;
		}

		int Process(WorkItem item, string paramError)
		{
			var ctx = new ContextDict();
			var param = new SimpleProcItem();
			try
			{
				foreach (var init in filters.Chained.OfType<InitFilter>())
					init.Init(item, ctx);
				foreach (var filter in filters.Chained.OfType<Filter>().OrderBy(o => o.Ordinal))
					filter.Param(item, ctx, ref param);
				// The processors catch the errors of their own work; what leaves Process comes from
				// their constructors, which parse the parameters.
				return ctx.Find<ISimpleProc>().Process(simpleHost, ref param);
			}
			catch (Exception e)
			{
				simpleHost.Report(paramError + " " + e.Message, MessageType.ERROR);
				return 1;
			}
		}

		public void Shutdown()
		{
			foreach (var sink in sinks)
				sink.Shutdown(this);
			simpleHost.COMHost.Shutdown();
		}
	}
}
