using Founder.Collections;
using Founder.Brabetra.JTP;
using Founder.Brabetra.JTP.SimpleJTP;
using Founder.Brabetra.JTP.SimpleJTP.JDF;
using Founder.Workflow.Document;
using Founder.Workflow.Process;

namespace Founder.Brabetra.JTP.SimpleJTP.PDFExport {
}
