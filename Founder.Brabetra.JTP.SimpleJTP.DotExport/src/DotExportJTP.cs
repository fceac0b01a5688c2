/*
 * Sets up the dot export job runner. It builds a processing slave, installs its plugins and
 * wrapping filters, and runs each operation with this processor's localized status and error
 * messages.
 */
namespace Founder.Brabetra.JTP.SimpleJTP.DotExport
{
	using Founder.Workflow;
	using Founder.Workflow.Document;
	using Founder.Workflow.Process;
	using Founder.Brabetra.JTP.SimpleJTP.DotExport.JDF;

	class DotExportJTP : SimpleJTP
	{
		protected override void Init()
		{
			// Plugins are installed once the slave is activated and resource-bound.
			// PIDividedTiffPage splits the job into pages, and PIProcParam later reads each page's
			// divide index.
			base.Slave = ProcessingExAct.Activate();
			Processing.ResourceBasedV(Slave);
			Slave.Install(new FailSafe());
			Slave.Install(new ProcessingEntry());
			Slave.Install(new PIDividedTiffPage());
			Slave.Install(new PIProcInitial());
			Slave.Install(new PIMsgReporter());
			Slave.Install(new PISimpleprocMsg());
			Slave.Install(new PIWorkItem());
			Slave.Install(new PIProcParam());
			Slave.InstallFilter<IWrapInputV, WrapConsumer>();
			Slave.InstallFilter<IWrapInputV, WrapProgress>();
		}

		/// <summary>
		/// 执行当前操作，并提供运行状态、处理器名称及参数错误的提示信息。
		/// </summary>
		/// <param name="iOper">要执行的操作。</param>
		protected override void RunOP(IOper iOper)
		{

			base.RunOP(iOper, Resource.Running_On, Resource.ProcessorName, Resource.Param_Error);
		}
	}
}
