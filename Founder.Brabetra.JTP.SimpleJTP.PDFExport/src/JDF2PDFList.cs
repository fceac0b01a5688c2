/*
 * Divide step: the work item is not used, and the document list comes entirely from
 * PDFFileParser.Parse run on the operation's JDF.
 */
using System.Collections.Generic;
using Founder.Workflow.Document;
using Founder.Workflow.Process;
using Founder.Brabetra.JTP.SimpleJTP.JDF;


namespace Founder.Brabetra.JTP.SimpleJTP.PDFExport
{
    public class JDF2PDFList : IDivideOper<IDocItem>
    {
        #region IDivideOper Members

        public IEnumerable<IDocItem> Divide(IWorkItem item, OperItem oper)
        {
            return PDFFileParser.Parse(oper);
        }

        #endregion
    }
}
