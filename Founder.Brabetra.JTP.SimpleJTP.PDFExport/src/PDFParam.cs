/*
 * Holds the PDF export settings for one operation and decides the output file name. ParseParam
 * must run first: it reads the ExportRealmParams attributes and, for INX input, the export mode
 * and start number from the first layout element. Dest then combines OutputNewName, RetainOrgName
 * and RetainPageNum with the inherited Oper, Source, SourceFileName, JobName and NodeID to build a
 * PDFFile in the temp folder. The naming follows PDFFileParser's rules. The differences are that a
 * name without a node part keeps the operation's NodeID, and that the page suffix depends on the
 * resource's own page data.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Founder.Brabetra;
using Founder.Brabetra.JTP;
using Founder.Brabetra.JTP.SimpleJTP;
using Founder.Brabetra.JTP.SimpleJTP.JDF;
using Founder.Brabetra.JTP.SimpleJTP.JM;
using Founder.Workflow.Document;
using Founder.Workflow.Process;
using System.Runtime.InteropServices;

using Founder.Collections;

namespace Founder.Brabetra.JTP.SimpleJTP.PDFExport {
    [Serializable]
    public class PDFParam : BasePDFParam {
        /// <summary>
        /// ResType value that marks INX input on the first layout element; only for this value is
        /// the ExportInx attribute read.
        /// </summary>
        public const int INX_TYPE = 7;

        /// <summary>
        /// Backing fields for the private-set properties below; ParseParam is the only code in this
        /// class that assigns them.
        /// </summary>
        private bool m_bRetainOrgName;
        private bool m_bRetainPageNum;
        private bool m_bOverrideName;
        private string m_strOutputNewName;
        private string m_strExportPDFPath;
        private bool m_bKeepFileName;
        private int m_nRemoveFileNameLen;
        private bool m_bMergePages;
        private int m_nExportInx;
        private int m_nStartNum;

        // 保留原始文件名
        public bool RetainOrgName {
            get { return m_bRetainOrgName; }
            private set { m_bRetainOrgName = value; }
        }

        // 文件名上附加页码
        public bool RetainPageNum {
            get { return m_bRetainPageNum; }
            private set { m_bRetainPageNum = value; }
        }

        // 覆盖输出文件名
        public bool OverrideName {
            get { return m_bOverrideName; }
            private set { m_bOverrideName = value; }
        }

        // 新的输出文件名
        public string OutputNewName {
            get { return m_strOutputNewName; }
            private set { m_strOutputNewName = value; }
        }

        // 输出PDF文件的路径
        public string ExportPDFPath {
            get { return m_strExportPDFPath; }
            private set { m_strExportPDFPath = value; }
        }

        // 保留源文件名
        public bool KeepFileName {
            get { return m_bKeepFileName; }
            private set { m_bKeepFileName = value; }
        }

        // 生成文件名时去掉前N个字符，再重起个文件名
        public int RemoveFileNameLen {
            get { return m_nRemoveFileNameLen; }
            private set { m_nRemoveFileNameLen = value; }
        }

        //每个工单的页码连续增长
        public bool MergePages {
            get { return m_bMergePages; }
            private set { m_bMergePages = value; }
        }

        //0=不导出INX,1=只导出Inx,2=继续分离PDF
        public int ExportInx {
            get { return m_nExportInx; }
            private set { m_nExportInx = value; }
        }

        //导出PDF的起始序号
        public int StartNum {
            get { return m_nStartNum; }
            private set { m_nStartNum = value; }
        }

        #region 对参数进行解析
        public override void ParseParam() {
            XmlElement root = (XmlElement)Oper.Root.SelectSingleNode(".//ExportRealmParams");
            // Requires at least one LayoutElement under the in_Page runs, because First throws on
            // an empty list; only the first one is examined.
            var inList = Oper.Root.SelectNodes("//RunList[@ID = 'in_Page']/Run/RunSeparation/LayoutElement").Cast<XmlElement>().ToList();

            var firstLayout = inList.First();
            // The first child node is cast to XmlElement, so a leading text or comment node makes
            // the cast fail here.
            var firstNode = (XmlElement)firstLayout.ChildNodes[0];

            string resourceValue = firstLayout.GetAttribute("ResType");
            // When ResType is missing or empty, ExportInx and StartNum keep their current values,
            // which are 0 on a fresh instance.
            if (!string.IsNullOrEmpty(resourceValue)) {
                int resType = int.Parse(resourceValue);
                if (resType == INX_TYPE) {
                    var exportInxValue = firstNode.GetAttribute("ExportInx");

                    // The attribute holds mode@start, so 2@5 gives ExportInx 2 and StartNum 5. A
                    // value without @ throws at lists[1], and an empty part throws at int.Parse.
                    var lists = exportInxValue.Split(new char[] {'@'});

                    // 判断是否导出INX信息
                    ExportInx = int.Parse(lists[0]);
                    StartNum = int.Parse(lists[1]);

                } else {
                    ExportInx = 0;
                    StartNum = 0;
                }
            }

            //获取参数


            RetainOrgName = root.JDFBool("FZ_RetainOrigFileName");
            RetainPageNum = root.JDFBool("FZ_ManyPages");
            OverrideName = root.JDFBool("FZ_OverrideName");
            OutputNewName = root.GetAttribute("FZ_OutputNewName");
            ExportPDFPath = root.GetAttribute("FZ_ExportPDFPath");

            KeepFileName = root.JDFBool("FZ_KeepFileName");
            RemoveFileNameLen = root.JDFInt("FZ_FileNameLen");
            MergePages = root.JDFBool("FZ_ExportPDFMergePages");

            // Keeping the original name implies overriding the output name, so OverrideName is
            // true whenever RetainOrgName is.
            if (RetainOrgName)
                OverrideName = true;
        }

        // 处理文件名中包含的【vxx、pxxxx】

        private bool RenameDestFileWithPattern(ref string strDestFileName, string strPattern) {
            // Uses the same token rules as PDFFileParser.RenameDestFileWithPattern, but JobName
            // and NodeID come from the inherited members. Example with JobName J1, NodeID N9 and
            // pattern <NodeID>_<FileName>.pdf: source scan.pdf gives N9_scan.pdf, while
            // A1_scan.pdf gives A1_scan.pdf.
            string[] strTemps = new string[4];
            strTemps[0] = JobName;
            strTemps[1] = NodeID;
            strTemps[2] = "";
            strTemps[3] = "";

            string[] strPatternTemps = new string[4];
            strPatternTemps[0] = "<JobName>";
            strPatternTemps[1] = "<NodeID>";
            strPatternTemps[2] = "<FileName>";
            strPatternTemps[3] = "<PageNo>";

            if (strDestFileName.Length == 0) {
                // With no source name, both JobName and NodeID are filled in, and FileName and
                // PageNo become empty text.
                strDestFileName = strPattern;

                for (int i = 0; i < 4; i++) {
                    strDestFileName = strDestFileName.Replace(strPatternTemps[i], strTemps[i]);
                }

                return true;
            }

            // Name form is NodeID_rest; a name with no '_' keeps the operation's node ID.
            string temp = strDestFileName.Substring(strDestFileName.LastIndexOf('\\') + 1);

            int m = temp.IndexOf('_');
            if (m != -1) {
                strTemps[1] = temp.Substring(0, m);
            }

            temp = temp.Substring(m + 1);
            // 移除文件名后缀
            int n = temp.LastIndexOf('.');
            if(n != -1) {
                temp = temp.Substring(0, n);
            }

            string vStr = "";

            //find for Vxx
            m = temp.LastIndexOf('_');
            if (m != -1) {
                string subStr = temp.Substring(m + 1);
                if ((subStr.Length == 3) && subStr[0] == 'V' && subStr[1] >= '0' && subStr[2] >= '0' && subStr[1] <= '9' && subStr[2] <= '9') {
                    vStr = subStr;
                    temp = temp.Substring(0, m);
                    m = temp.LastIndexOf('_');
                    subStr = temp.Substring(m + 1);
                }
                //find for Pxxxx
                if (m != -1 && (subStr.Length == 5) && subStr[0] == 'p' && char.IsDigit(subStr[1]) && char.IsDigit(subStr[2]) && char.IsDigit(subStr[3])
                        && char.IsDigit(subStr[4])) {
                    // Page token found: report_p0002_V03 sets PageNo to p0002 and leaves report.
                    // The V03 part is dropped here and kept only when no page token precedes it.
                    strTemps[3] = subStr;
                    temp = temp.Substring(0, m);
                    m = temp.LastIndexOf('_');

                    if (m != -1) {
                        subStr = temp.Substring(m + 1);
                        strTemps[2] = subStr;
                        temp = temp.Substring(0, m);
                    }
                } else if (vStr.Length > 0) {
                    temp += "_";
                    temp += vStr;
                }

            }
            // FileName is whatever remains, such as report for N01_report_p0002.pdf.
            strTemps[2] = temp;

            // 按照模版中的指定方式来重命名目标文件名
            strDestFileName = strPattern;
            for (int i = 0; i < 4; i++) {
                // 创建临时节点时可能没有相关属性
                // <FileName>这类的格式化字符串同时_符号只出现一次
                // 将符号和格式化字符串一起去掉，其它要在原样输出
                if (strTemps[i].Length == 0) {
                    strDestFileName = strDestFileName.Replace("_" + strPatternTemps[i], strTemps[i]);
                }
                strDestFileName = strDestFileName.Replace(strPatternTemps[i], strTemps[i]);
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Requires ParseParam to have set OutputNewName. Without RetainOrgName, the name is
        /// SourceFileName rewritten by the pattern, with no extension added. With it, the resource
        /// service's original name is used instead.
        /// </summary>
        public override PDFFile Dest() {
            string tempdir = System.IO.Path.GetTempPath();
            string pdfName = SourceFileName;

            RenameDestFileWithPattern(ref pdfName, OutputNewName);

            PageResInfo resPage = new PageResInfo();

            if (!RetainOrgName) {
                return PDFFile.Create(Path.Combine(tempdir, pdfName), Source.Pages);
            } else {
                // GetOriginName fills resPage for the source path, and its strOriginName,
                // MultiPage and nPageNo drive the rest of the name.
                ExtPoint.Services.Find<IResourceService>().GetOriginName(Source.PathName, ref resPage);
                String filename = Path.ChangeExtension(resPage.strOriginName, null);

                //替换掉文件名中的点，防止出现在作业或RIP的结果检查一侧出现作业挂起问题
                filename = filename.Replace('.', '_');

                // The page suffix is added only for a single-page resource with FZ_ManyPages on.
                // For example, the original scan.v2.tif with nPageNo 12 gives scan_v2_p0012.pdf.
                if (!resPage.MultiPage && RetainPageNum) {
                    filename = String.Format("{0}_p{1:D4}", filename, resPage.nPageNo);
                }

                filename = Path.ChangeExtension(filename, ".pdf");

                return PDFFile.Create(Path.Combine(tempdir, filename), Source.Pages);
            }
        }
    }
}
