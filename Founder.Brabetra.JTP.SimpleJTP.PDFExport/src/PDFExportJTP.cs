/*
 * Hosts a PDF export job. Init stores the dongle ID in a public static field, activates a
 * processing slave, and installs its handlers and two wrap-input filters on it. RunOP passes each
 * operation to the base runner along with this job's resource strings. StopJTP shuts the slave
 * down, unloads its resources, and then shuts down the parser's COM host if one was created.
 */
using Founder.Brabetra;
using Founder.Brabetra.JTP;

using Founder.Workflow.Process;
using Founder.Workflow.Document;
using Founder.Workflow.Resource;

namespace Founder.Brabetra.JTP.SimpleJTP.PDFExport
{
    class PDFExportJTP : SimpleJTP
    {
        public static uint Dongle;
        protected override void Init()
        {
            Dongle = this.DongleID;

            this.Slave = ProcessingExAct.Activate();
            Processing.ResourceBasedV(this.Slave);

            this.Slave.Install(new FailSafe());
            this.Slave.Install(new ProcessingEntry());
            this.Slave.Install(new PIDividedPDFFile());
            this.Slave.Install(new PIProcInitial());
            this.Slave.Install(new PIMsgReporter());
            this.Slave.Install(new PISimpleprocMsg());
            this.Slave.Install(new PIWorkItem());
            this.Slave.Install(new PIProcParam());

            this.Slave.InstallFilter<IWrapInputV, WrapConsumer>();
            this.Slave.InstallFilter<IWrapInputV, WrapProgress>();
        }

        protected override void RunOP(IOper iOper)
        {
			base.RunOP(iOper,Resource.Running_On,Resource.ProcessorName,Resource.Param_Error);
        }

        protected override void StopJTP()
        {
            // The slave is stopped before its resources are unloaded.
            this.Slave.Shutdown();
            Extension.UnloadResource(this.Slave);

            // fix handle lost
            if (null != PDFFileParser.COMHost)
            {
                PDFFileParser.COMHost.Shutdown();
            }
        }
    }
}
