/*
 * Plugin that makes the process host split each operation into PDF documents and forwards
 * successful products. Install registers the plugin, and installs on the host a DivideOper121
 * constructed with 0. When the host starts, JDF2PDFList becomes the divide feature, so
 * PDFFileParser.Parse produces the items. A handler raises Product121Args for each PDFProductArgs
 * whose Result is Success, and Shutdown disconnects that same handler.
 */
using System;

using Founder.Brabetra;
using Founder.Brabetra.JTP;
using Founder.Brabetra.JTP.SimpleJTP;
using Founder.Brabetra.JTP.SimpleJTP.JDF;
using Founder.Brabetra.JTP.SimpleJTP.JM;

using Founder.Collections;
using Founder.Workflow.Document;
using Founder.Workflow.Process;

namespace Founder.Brabetra.JTP.SimpleJTP.PDFExport {
    [Serializable]
    public class PIDividedPDFFile : IPlugin, IPluginInit {
        /// <summary>
        /// Kept so Shutdown can disconnect the exact delegate that Initiate connected. It is
        /// excluded from serialization while the plugin itself is serializable.
        /// </summary>
        [NonSerialized]
        EventHandler<PDFProductArgs> _productCall;

        #region IPluginInit Members
        public void Initiate(IProcessHost host) {
            host.Starting += (o, a) => {
                host.Filters().Feature<IDivideOper<IDocItem>>(new JDF2PDFList());
            };

            _productCall = (o, a) => {
                if (a.Result == ItemStatus.Success) {
                    host.Signal.Raise(new Product121Args {
                        Product = a.Product,
                        Work = a.Work
                    });
                }
            };
            host.Signal.Connect(_productCall);
        }
        #endregion

        #region IPlugHost Members
        public void Shutdown(IProcessHost host) {
            host.Signal.Disconnect(_productCall);
        }
        #endregion

        #region IPlugIn Members
        public void Install(IPlugSite site) {
            site.RegisterActSink(this);
            (site as IProcessHost).Install(new DivideOper121<IDocItem>(0));
        }

        public void Uninstall(IPlugSite site) {

        }
        #endregion
    }
}
