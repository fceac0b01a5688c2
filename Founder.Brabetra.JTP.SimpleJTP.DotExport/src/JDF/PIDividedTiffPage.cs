namespace Founder.Brabetra.JTP.SimpleJTP.DotExport.JDF
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Founder.Workflow;
	using Founder.Workflow.Document;
	using Founder.Workflow.Process;
	using Founder.Brabetra.JTP;
	using Founder.Brabetra;

	/// <summary>
	/// 	<para><c>PIDividedTiffPage</c> - 将 JDF 中的 TIFF 文件划分为页，并包装为处理项的插件类。</para>
	/// </summary>
	[Serializable]
	public class PIDividedTiffPage : IPlugin, IPluginInit
	{
		/// <summary>
		/// 插件初始化函数。返回给host一个过滤器链表，内部已经包裹好生成TIFF page的方法作为上下列表。
		/// </summary>
		/// <param name="host"></param>
		public void Initiate(IProcessHost host)
		{
			host.Starting += (o, a) =>
			{
				// Registers JDF2TiffPageList as the divide operation, so each work item is split
				// into TIFF pages.
				host.Filters().Feature<IDivideOper<IDocItem>>(new JDF2TiffPageList());
			};
		}

		/// <summary>
		/// 关闭当前插件功能
		/// </summary>
		/// <param name="host"></param>
		public void Shutdown(IProcessHost host)
		{
		}

		/// <summary>
		/// 安装插件并生成上下文生成TIFF PAGE功能的filter对象
		/// </summary>
		/// <param name="site"></param>
		public void Install(IPlugSite site)
		{
			// The site must also be an IProcessHost. The cast that follows throws otherwise.
			site.RegisterActSink(this);
			((IProcessHost)site).Install(new DivideOper121<IDocItem>(0));
		}

		/// <summary>
		/// 卸载插件
		/// </summary>
		/// <param name="site"></param>
		public void Uninstall(IPlugSite site)
		{
		}

		#region **TIFF 描述文件的分页处理类**
		/// <summary>
		/// 	<para>此类实现 TIFF 描述文件的分页功能。</para>
		/// </summary>
		public class JDF2TiffPageList : IDivideOper<IDocItem>
		{
			#region IDivideOper 成员
			/// <summary>
			/// Parse runs immediately. The Select is deferred and yields one item per JobNo index,
			/// including empty pages.
			/// </summary>
			public IEnumerable<IDocItem> Divide(IWorkItem item, OperItem oper)
			{
				//返回Tiff page页list
				return new ParseTIFList().Parse(oper).Select(o => ProductItemAct.Activate(o));
			}
			#endregion IDivideOper 成员
		}
		#endregion
	}
}
