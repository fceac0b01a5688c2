namespace Founder.Brabetra.JTP.SimpleJTP.DotExport
{
	using Founder.Workflow;
	using Founder.Workflow.Process;

	/// <summary>
	/// 	<para>初始化工作流程。</para>
	/// </summary>
	/// <remarks>
	/// 	<para>此插件的主要工作：注册与 TIFF 导出处理器相关处理函数到工作流程中。</para>
	/// </remarks>
	[System.Serializable]
	public class PIProcInitial : IPlugin, IPluginInit
	{
		#region **构造功能事例处理器**
		/// <summary>
		/// 	<para>生成 TIFF 导出处理器的实例。</para>
		/// </summary>
		private class InitialFilter : InitFilter
		{
			/// <summary>
			/// 	<para>生成 NBP-TIFF 导出处理器的实例，用于处理 NBP 中的 TIFF 导出要求。</para>
			/// </summary>
			public override void Init(IWorkItem item, ContextDict ctx)
			{
				// Each work item gets its own DotExportProc under the ISimpleProc key. It is
				// stored before base.Init so later steps can find it.
				ctx[typeof(ISimpleProc)] = new DotExportProc();
				base.Init(item, ctx);
			}
		}
		#endregion

		#region IPluginInit 成员
		/// <summary>
		/// 	<para>TIFF 导出处理器的插件初始化。</para>
		/// </summary>
		/// <param name="host">JobTick 机器人的具体实例。</param>
		/// <remarks>
		/// 		<para>每次 Jobtick 机器人启动后自动生成破题过程的具体实例，然后初始化过滤器链表。</para>
		/// 		<para>响应生成过滤器的实例委托，初始化指定的处理器过滤器链表。</para>
		/// </remarks>
		public void Initiate(IProcessHost host)
		{
			//将Initial处理器添加到Jobtick调用链中
			host.Starting += (o, a) =>
			{
				// Chaining happens when the host raises Starting, not when Initiate is called.
				host.Filters().Chain<IFilter>(new InitialFilter());
			};
		}

		/// <summary> 
		/// 	<para>关闭当前插件；目前此插件中不含有需要注销的功能。</para>
		/// </summary>
		/// <param name="host">当前插件相关联的处理产品。</param>
		public void Shutdown(IProcessHost host)
		{
		}

		#endregion IPluginInit 成员

		#region IPlugin 成员

		/// <summary>
		/// 	<para>安装插件到当前 JobTick 服务中</para>
		/// </summary>
		/// <param name="site">当前处理器的插件管理器。</param>
		/// <remarks>
		/// 	<para>在 JobTick 机器人平台中安装<c>插件</c>，并初始化当前插件生成器</para>
		/// </remarks>
		public void Install(IPlugSite site)
		{
			// Registering the plug-in here is what links this instance to the host.
			site.RegisterActSink(this);
		}

		/// <summary>
		/// 	<para>从当前 JobTick 机器人上注销插件。</para>
		/// </summary>
		/// <param name="site">当前处理器的插件管理器。</param>
		public void Uninstall(IPlugSite site)
		{
		}

		#endregion IPlugin 成员
	}
}
