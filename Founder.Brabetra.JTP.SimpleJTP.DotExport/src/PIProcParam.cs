/*
 * Plugin that chains a filter on each host start. The filter attaches a TiffExportParam to every
 * processing item, built from the step's OperItem, the item's TiffExport data and its page index.
 */
namespace Founder.Brabetra.JTP.SimpleJTP.DotExport
{
	using System;

	using Founder.Workflow;
	using Founder.Workflow.Process;
	using Founder.Workflow.Document;

	using Founder.Brabetra;
	using Founder.Brabetra.JTP.SimpleJTP.DotExport.JDF;

	/// <summary>
	/// 	<para><c>PIProcParam</c> - 处理参数数据的插件类。</para>
	/// </summary>
	[Serializable]
	public class PIProcParam : IPlugin, IPluginInit
	{
		#region **private class**   <将参数数据绑定到处理项的类>

		private class ParamFilter : Filter
		{
			public override int Ordinal
			{
				get { return -8; }
			}

			/// <summary>
			/// The work item must be an IDividedWorkItem and its document data a TiffExport, or the
			/// casts throw. DivideIndex is what lets ParseParam reset the shared FileInx counter on
			/// the page with index 0.
			/// </summary>
			public override void Param(IWorkItem item, ContextDict ctx, ref SimpleProcItem param)
			{
				ContextDict oper = item.StepDict();
				OperItem operItem = oper.Find<OperItem>();
				ITiffExport source;
				// 取得处理项的文档数据
				item.DocItemData(out source);
				// 取得处理项的分页序号
				int iDividedIndex = (int)((IDividedWorkItem)item).DivideIndex;
				// 给  item.param 赋值
				param.param = new TiffExportParam
				{
					Oper = operItem,
					Source = (TiffExport)source,
					DividedIndex = iDividedIndex
				};
				// Runs only after param is filled, so filters further down the chain see the new
				// TiffExportParam.
				base.Param(item, ctx, ref param);
			}
		}
		#endregion

		#region **IPluginInit 成员**

		/// <summary>
		/// 	<para>插件的初始化。</para>
		/// </summary>
		/// <param name="host">当前插件相关联的处理产品。</param>
		public void Initiate(IProcessHost host)
		{
			// A new ParamFilter is created and chained each time the host raises Starting.
			host.Starting += (o, a) =>
			{
				host.Filters().Chain<IFilter>(new ParamFilter());
			};
		}

		/// <summary>
		/// 	<para>关闭当前插件。</para>
		/// </summary>
		/// <param name="host">当前插件相关联的处理产品。</param>
		public void Shutdown(IProcessHost host)
		{
		}
		#endregion **IPluginInit 成员**

		#region **IPlugin 成员**

		/// <summary>
		/// 	<para>在插件管理器上安装当前插件。</para>
		/// </summary>
		/// <param name="site">插件管理器。</param>
		public void Install(IPlugSite site)
		{
			site.RegisterActSink(this);
		}

		/// <summary>
		/// 	<para>在插件管理器上删除安装的当前插件。</para>
		/// </summary>
		/// <param name="site">插件管理器。</param>
		public void Uninstall(IPlugSite site)
		{
		}
		#endregion **IPlugin 成员**
	}
}
