/*
 * Describes a TIFF page export entry, adding file name, resolution and page number as string
 * properties to ITiffPage.
 */
using Founder.Workflow.JobTicket;
using Founder.Workflow.Document;
using Founder.Workflow;
using CommonJTP;
using Founder.Workflow.JDF;
using Founder.Workflow.DigiPress.JDF;

namespace Founder.Brabetra.JTP.SimpleJTP.DotExport.JDF
{
    public interface ITiffExport : ITiffPage
    {
        string FileName { get; set; }
        string Resolution { get; set; }
        string PageNum { get; set; }
    }
}
