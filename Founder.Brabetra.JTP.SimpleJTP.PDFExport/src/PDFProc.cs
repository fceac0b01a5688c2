/*
 * Bridges the simple-process interface: each call builds a PDFExportProc from the host and item,
 * then returns its Process result.
 */
using Founder.Brabetra.JTP;
using Founder.Brabetra.JTP.SimpleJTP;

namespace Founder.Brabetra.JTP.SimpleJTP.PDFExport
{
    public class PDFProc : ISimpleProc
    {
        public int Process(SimpleHost hold, ref SimpleProcItem item)
        {
            PDFExportProc pep = new PDFExportProc(hold, ref item);

            return pep.Process();
        }
    }
}
