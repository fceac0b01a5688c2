/*
 * Puts PDFProc into the workflow's filter chain. Install registers the plug-in with the site, and
 * Initiate only subscribes to the host's Starting event. When Starting is raised, an InitialFilter
 * is chained, and its Init stores a new PDFProc in each work item's context under the ISimpleProc
 * key. Shutdown and Uninstall do nothing.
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
    public class PIProcInitial : IPlugin, IPluginInit {
        private class InitialFilter : InitFilter {
            /// <summary>
            /// Registers PDFProc as the processor this item's context resolves.
            /// </summary>
            public override void Init(IWorkItem item, ContextDict ctx) {
                // Each work item gets its own instance, and it is stored before base.Init runs.
                ctx[typeof(ISimpleProc)] = new PDFProc();
                base.Init(item, ctx);
            }
        }

        #region IPluginInit Members
        public void Initiate(IProcessHost host) {
            host.Starting += (o, a) => {
                host.Filters().Chain(new InitialFilter());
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
