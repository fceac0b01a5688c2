/*
 * Turns the input page list of an export operation's JDF into the PDF documents the workflow
 * processes. Parse collects each FileSpec under the in_Page run list as a file path plus a page
 * number. By default it groups these by path into one PDFFile each. When page merging is on and
 * the input is not INX, it appends every page of every distinct source into one merged PDF named
 * through Dest. Dest builds the output name in the temp folder either from the FZ_OutputNewName
 * pattern, via RenameDestFileWithPattern, or from the resource's original name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using System.Xml;

using Founder.Collections;
using Founder.Interop;
using Founder.Workflow.Document;
using Founder.Workflow.Process;

using Founder.Brabetra;
using Founder.Brabetra.JTP;
using Founder.Brabetra.JTP.SimpleJTP;
using Founder.Brabetra.JTP.SimpleJTP.JDF;

namespace Founder.Brabetra.JTP.SimpleJTP.PDFExport
{
    public class PDFFileParser
    {
        /// <summary>
        /// One input page: the file path from the FileSpec's FileName attribute and the page number
        /// from its parent's FZ_PageNo, or 0 when that is absent.
        /// </summary>
        public struct PageIn
        {
            public string PathName;
            public int PageNo;
        }

        public static PDFFile Dest(OperItem oper, PageIn[] Pages)
        {
            // Expects Pages to hold at least one entry and the operation to have an
            // ExportRealmParams element. The name comes from the first page only, while all page
            // numbers go into the result in input order.
            XmlElement eParam = (XmlElement)oper.Root.SelectSingleNode(".//ExportRealmParams");
            bool RetainOrigFileName = eParam.JDFBool("FZ_RetainOrigFileName");
            string OutputNewName = eParam.GetAttribute("FZ_OutputNewName");
            bool ManyPages = eParam.JDFBool("FZ_ManyPages");

            int[] pageNos = Pages.Select(o => o.PageNo).ToArray();

            string strDestFilePath = Path.GetTempPath();
            string[] alltheSourceFiles = Pages.Select(o => o.PathName).ToArray();
            // Both the name to rewrite and the source name start as the first page's path; the
            // pattern rename replaces strDestName in place.
            string strDestName = alltheSourceFiles[0];
            string strSourceName = alltheSourceFiles[0];
            string jobid = oper.Root.GetAttribute("JobID");
            RenameDestFileWithPattern(ref strDestName, OutputNewName, strSourceName, jobid);
            PageResInfo OriginInfo = default(PageResInfo);
            if (!RetainOrigFileName)
            {
                // The name is the pattern's output as it stands, so the only extension is whatever
                // the pattern itself supplies.
                return PDFFile.Create(Path.Combine(strDestFilePath, strDestName), pageNos);
            }
            else
            {
                ExtPoint.Services.Find<IResourceService>()
                    .GetOriginName(Pages[0].PathName, ref OriginInfo);

                // Example with FZ_ManyPages on: an original name a.b.tif and first page 3 become
                // a.b, then a_b, then a_b_p0003, then a_b_p0003.pdf. Dots are replaced only after
                // the extension is cut, so only the last dot counts as the extension.
                string strOutputFileName = OriginInfo.strOriginName;
                strOutputFileName = Path.ChangeExtension(strOutputFileName, null);
                strOutputFileName = strOutputFileName.Replace('.', '_');

                if (ManyPages)
                {
                    strOutputFileName = string.Format("{0}_p{1:D4}", strOutputFileName, pageNos[0]);
                }

                strOutputFileName = Path.ChangeExtension(strOutputFileName, ".pdf");

                return PDFFile.Create(
                    Path.Combine(strDestFilePath, strOutputFileName),
                    pageNos);
            }
        }


        /// <summary>
        /// Fills the tokens &lt;JobName&gt;, &lt;NodeID&gt;, &lt;FileName&gt; and &lt;PageNo&gt; in
        /// strPattern, using JobName and parts of the name in strDestFileName, and writes the
        /// result back; every path returns true. The name is read as
        /// NodeID_FileName[_pNNNN][_VNN].ext. Example: C:\in\N01_report_p0002_V03.pdf with pattern
        /// &lt;JobName&gt;_&lt;NodeID&gt;_&lt;FileName&gt;_&lt;PageNo&gt;.pdf and JobName J1 gives
        /// J1_N01_report_p0002.pdf. The V03 part is not carried over when a page token is found.
        /// </summary>
        public static bool RenameDestFileWithPattern(ref string strDestFileName, string strPattern, string SourceFileName, string JobName)
        {
            // Values follow the order of strPatternNoSep, so index i replaces token i. NodeID,
            // FileName and PageNo start empty.
            string[] strValid = new string[] {JobName,
                "","","" };
            string[] strPatternNoSep = { "<JobName>", 
                "<NodeID>", 
                "<FileName>", 
                "<PageNo>" };

            //输出文件名为空
            if (strDestFileName.Length == 0)
            {
                // With no name to parse, only <JobName> gets a value. The other tokens become
                // empty text, and the underscores around them stay.
                strDestFileName = strPattern;
                for (int i = 0; i < 4; ++i)
                {
                    strDestFileName = strDestFileName.Replace(strPatternNoSep[i], strValid[i]);
                }
                return true;
            }
            string strFirstFileName = strDestFileName.Substring(strDestFileName.LastIndexOf('\\') + 1);//获取D:\test.pdf文件的名字test.pdf
            // The text before the first underscore is taken as the node ID; a name with no
            // underscore has none, and all of it is the file name.
            int iPosNodeID = strFirstFileName.IndexOf('_');

            if (iPosNodeID != -1) { strValid[1] = strFirstFileName.Substring(0, iPosNodeID); }//获取节点名
            strFirstFileName = strFirstFileName.Substring(iPosNodeID + 1);//获取文件名     
            int iPosDot = strFirstFileName.LastIndexOf('.');

            if (iPosDot != -1) { strFirstFileName = strFirstFileName.Substring(0, iPosDot); } //去掉文件名后缀

            string vStr = "";
            iPosDot = strFirstFileName.LastIndexOf('_');
            if (iPosDot != -1)
            {
                string tstr = strFirstFileName.Substring(iPosDot + 1);

                // Version suffix: exactly a V followed by two digits, such as V03. It is cut off,
                // and the part before the next underscore is then checked as a page token. When no
                // further underscore exists, iPosDot is -1 and tstr is the whole remaining name.
                if (tstr.Length == 3 &&
                    tstr[0] == 'V' &&
                    tstr[1] >= '0' &&
                    tstr[2] >= '0' &&
                    tstr[1] <= '9' && tstr[2] <= '9')
                {
                    vStr = tstr;
                    //判断文件名是否包含版本号
                    strFirstFileName = strFirstFileName.Substring(0, iPosDot);
                    iPosDot = strFirstFileName.LastIndexOf('_');
                    tstr = strFirstFileName.Substring(iPosDot + 1);
                }

                // Page suffix: a p followed by four digits, such as p0002. For N01_report_V03.pdf
                // no page is found, so the version is put back and FileName becomes report_V03.
                if (iPosDot != -1 && tstr.Length == 5 && tstr[0] == 'p' && char.IsDigit(tstr[1]) && char.IsDigit(tstr[2]) && char.IsDigit(tstr[3]) && char.IsDigit(tstr[4]))
                {
                    //判断文件名是否包含页码
                    strValid[3] = tstr;
                    strFirstFileName = strFirstFileName.Substring(0, iPosDot);
                    iPosDot = strFirstFileName.LastIndexOf('_');
                    if (iPosDot != -1)
                    {
                        tstr = strFirstFileName.Substring(iPosDot + 1);
                        strValid[2] = tstr;
                        strFirstFileName = strFirstFileName.Substring(0, iPosDot);
                    }
                }
                else if (vStr.Length > 0)//判断文件名是否包含版本号
                {
                    strFirstFileName = strFirstFileName + "_";
                    strFirstFileName = strFirstFileName + vStr;
                }
            }

            // FileName is whatever is left once the node, page and version parts are taken off;
            // for N01_report_p0002.pdf it is report.
            strValid[2] = strFirstFileName;

            strDestFileName = strPattern;

            for (int i = 0; i < 4; ++i)
            {
                // An empty value also removes the underscore in front of its token. With no page,
                // <FileName>_<PageNo> becomes just the file name rather than ending in an
                // underscore.
                if (strValid[i].Length == 0)
                {
                    strDestFileName = strDestFileName.Replace("_" + strPatternNoSep[i], strValid[i]);
                }
                strDestFileName = strDestFileName.Replace(strPatternNoSep[i], strValid[i]);
            }

            return true;
        }

        /// <summary>
        /// Replaced on every Parse call, whether or not merging is used. As a public static field,
        /// it is shared by all callers.
        /// </summary>
        public static Founder.Interop.IComHost COMHost = null;


        public static IEnumerable<IDocItem> Parse(OperItem oper)
        {
            XmlDocument Jdfdoc = oper.Jdf;

            // Each FileSpec under the in_Page run list is one input page, and its parent element
            // carries FZ_PageNo.
            XmlNodeList nFileSpec = Jdfdoc.SelectNodes(".//RunList[@ID='in_Page']//FileSpec");

            XmlElement eParam = (XmlElement)Jdfdoc.SelectSingleNode(".//ExportRealmParams");
            bool Merge = eParam.JDFBool("FZ_ExportPDFMergePages");
            Founder.PDF.IPDFMerging pdfMerge = null;
            COMHost = Founder.Interop.COMActivator.CreateExeHost();
            // The PDFMerge object is reused if the host already has one under that name, and is
            // hosted anew otherwise. This happens even when merging is off.
            if (COMHost.Exist("PDFMerge") != 0)
                pdfMerge = (Founder.PDF.IPDFMerging)COMHost.Find("PDFMerge");
            else
                pdfMerge = COMHost.HostCOM<Founder.PDF.PDFMergingClass>("PDFMerge");

            // Pages is a deferred query: ToArray evaluates it once below, and the final return
            // evaluates it again over the same node list.
            var Pages =
                from e in nFileSpec.Cast<XmlElement>()
                let eRunPage = (XmlElement)e.ParentNode
                select new PageIn
                {
                    PageNo = eRunPage.JDFInt("FZ_PageNo", 0),
                    PathName = e.GetAttribute("FileName"),
                };

            PageIn[] pages = Pages.ToArray();

            // Requires at least one FileSpec, since pages[0] is read here. Only the first page's
            // extension decides INX handling, and the comparison ignores case.
            bool bInxfile = string.Compare(Path.GetExtension(pages[0].PathName), ".inx", true) == 0;
            if (Merge && !bInxfile)
            {
                PDFFile one = Dest(oper, pages);
                // The merged file takes Dest's name with its extension forced to .pdf, so a
                // pattern without an extension still yields a PDF name.
                string destPathName = Path.ChangeExtension(one.PathName, null) + ".pdf";
                pdfMerge.Create( destPathName);
                // A file that holds several of the pages is named once a page; it is merged once,
                // where it first appears, as the per-file grouping below takes it.
                PageIn[] curpages = pages.GroupBy(o => o.PathName, StringComparer.CurrentCultureIgnoreCase).Select(o => o.First()).ToArray();
                try
                {
                    for (int i = 0; i < curpages.Length; i++)
                    {
                        PageIn PageObject = curpages[i];
                        PageInfoClass pageInfo = new PageInfoClass();
                        try
                        {
                            // The source is opened only to count its pages. Every page is
                            // appended, whichever page numbers the JDF listed for that file.
                            pageInfo.OpenPDF(PageObject.PathName);
                            pageInfo.SetCurPage(1);

                            int count = pageInfo.GetPageCount();
                            for (int j = 1; j <= count; j++)
                            {
                                Founder.PDF.IMergedPage newPage = pdfMerge.AppendPage2(PageObject.PathName, j);
                                // A page the merger does not return is skipped, and FinishAppend
                                // is not called for it.
                                if (newPage == null)
                                    continue;
                                pdfMerge.FinishAppend(ref newPage);
                            }

                        }
                        finally
                        {
                            pageInfo.ClosePDF();
                        }
                    }
                }
                finally
                {
                    // Closed in finally as well, so a source that fails to open or append does
                    // not leave the merged file open.
                    pdfMerge.Close();
                }
                // The merged result is reported as one PDFFile whose only page entry is 0.
                PDFFile[] read = new PDFFile[] { new PDFFile(destPathName, new int[] { 0 }) };
                return read.AsEnumerable().Cast<IDocItem>();
            }



            // Without merging, or for INX input, pages are grouped by path, ignoring case. Groups
            // come out in order of each path's first appearance, and each keeps its page numbers
            // in input order. Example: a.pdf/1, b.pdf/1, A.PDF/2 give a.pdf with pages 1 and 2,
            // and b.pdf with page 1.
            return Pages
                .GroupBy(
                    o => o.PathName,
                    o => o.PageNo,
                    (file, pageNos) => new PDFFile(file, pageNos.ToArray()),
                    StringComparer.CurrentCultureIgnoreCase)
                .Cast<IDocItem>();

        }
    }
}
