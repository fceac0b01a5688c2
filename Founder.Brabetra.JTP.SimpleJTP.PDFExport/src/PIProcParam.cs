/*
 * Plugin that supplies each divided work item's processing parameter. When the host starts, it
 * chains ParamFilter, which builds a PDFParam from the step's OperItem, the item's origin PDFFile
 * and its divide index, then hands on to the base filter.
 */
using System;

using Founder.Collections;
using Founder.Brabetra.JTP;
using Founder.Brabetra.JTP.SimpleJTP.JDF;
using Founder.Workflow;
using Founder.Workflow.Document;
using Founder.Workflow.Process;
namespace Founder.Brabetra.JTP.SimpleJTP.PDFExport {
    [Serializable]
    public class PIProcParam : IPlugin, IPluginInit {
        private class ParamFilter : Filter {
            public override int Ordinal {
                // Fixed ordinal that places this filter among the host's filters.
                get { return -8; }
            }

            public override void Param(IWorkItem item, ContextDict ctx, ref SimpleProcItem param) {
                var stepCtx = item.StepDict();
                var oper = stepCtx.Find<OperItem>();

                var file = item.FindOrigin<PDFFile>();
                // The item must be an IDividedWorkItem, because the as-cast otherwise yields null
                // and this line throws; the divide index is narrowed to int.
                int divid_index = (int)(item as IDividedWorkItem).DivideIndex;
                param.param = new PDFParam { Oper = oper, Source = file, DividedIndex = divid_index };
                base.Param(item, ctx, ref param);
            }
        }

        #region IPluginInit Members
        public void Initiate(IProcessHost host) {
            host.Starting += (o, a) => {
                host.Filters().Chain(new ParamFilter());
            };
        }
        #endregion

        #region IPlugHost Members
        public void Shutdown(IProcessHost host) {

        }
        #endregion

        #region IPlugIn Members
        public void Install(IPlugSite site) {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site) {

        }
        #endregion
    }
}
