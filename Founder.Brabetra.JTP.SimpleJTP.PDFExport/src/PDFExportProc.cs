/*
 * Exports a source file to one or more destination folders separated by '|'. Process takes one of
 * three paths. An .inx source is decrypted for each destination through an action XML. With merged
 * pages, the source is copied under its own name, with a numbered suffix when that name is taken.
 * Otherwise a destination name is built, from DestFileName, from a pattern via ReName and
 * RenameDestFileWithPattern, or trimmed by modifyOutPutName, and copied with CopyFile2MultiPath.
 * Every outcome is reported as a message and ends as an int result, with 0 for success. param is
 * parsed once in the constructor and read by every helper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Founder.Brabetra.JTP.PDFSetup;
using Founder.DocGenWrapper;

namespace Founder.Brabetra.JTP.SimpleJTP.PDFExport
{
    /// <summary>
    /// Records which suffix marker modifyOutPutName found in the destination name; NONE means there
    /// is no marker, so the name is used unchanged.
    /// </summary>
    enum FileType
    {
        PDF,
        PS,
        NONE
    }

    public class PDFExportProc : SimpleProc
    {
        private PDFParam param;

        public PDFExportProc(SimpleHost hold, ref SimpleProcItem item)
            : base(hold, ref item)
        {
            param = (PDFParam)item.param;
            param.ParseParam();
        }

        /// <summary>
        /// Returns 0 on success. It returns 1 for a missing path, a failed copy or any exception,
        /// and -1 when an .inx export fails. The .inx branch stops at the first failing
        /// destination, while the merge branch tries every destination and reports each one.
        /// </summary>
        public int Process()
        {
            try
            {
                if (string.IsNullOrEmpty(param.ExportPDFPath))
                {
                    ReportMsg(Resource.IDS_NOPATH, MessageType.error);
                    return 1;
                }
                // For example, "D:\out|E:\out" gives two destinations, handled in turn.
                string[] exportPath = param.ExportPDFPath.Split('|');

                if (Path.GetExtension(param.Source.FileName) == ".inx")
                {
                    foreach (string source in exportPath)
                    {
                        // The source is read through this machine's Jobs share, e.g.
                        // \\HOST\Jobs\a\b.inx, and that path is the same for every destination.
                        string inxSrcName = string.Format(@"\\{0}\Jobs\{1}", Environment.MachineName, param.Source.PathName);
                        string strDestPath = source;
                        int iMedia = param.ExportInx;
                        int iPage = param.StartNum;
                        InxImp inxFile = EPXOper.GetInxFile(inxSrcName);
                        string inxActionXml = EPXOper.GetDecryActionXml(inxFile, inxSrcName,
                            strDestPath, iMedia, iPage);

                 
                        // res starts as a failure, so an empty action XML counts as an export
                        // error and ends the method with -1.
                        int res = 1;
                        if (inxActionXml.Length > 0)
                        {

                            res = PDFToolBox.PDF_DecryptInx(inxActionXml);
                        }
                        if (res == 0)
                        {
                            this.ReportMsg(string.Format(Resource.Export_Succ, inxSrcName, source), MessageType.Information);
                        }
                        else
                        {
                            this.ReportMsg(string.Format(Resource.Export_Err, inxSrcName), MessageType.error);
                            return -1;
                        }
                    }
                    return 0;
                }
                else
                {
                    int iRetVal = 0;
                    if (param.MergePages)
                    {
                        foreach (string str in exportPath)
                        {
                            try
                            {
                                int nSuffix = 0;
                                string pathAfter = Path.Combine(str, param.SourceFileName);
                                if (!param.OverrideName)
                                {
                                    // Without overwrite, a taken name gets a four-digit suffix
                                    // that counts up until the name is free: report.pdf, then
                                    // report_0001.pdf, then report_0002.pdf. A suffixed name
                                    // always ends in .pdf, whatever the source extension was.
                                    while (File.Exists(pathAfter))
                                    {
                                        nSuffix++;
                                        string destFileName = Path.ChangeExtension(param.SourceFileName, null) +
                                            string.Format("_{0:D4}.pdf", nSuffix);
                                        pathAfter = Path.Combine(str, destFileName);
                                    }
                                }
                                File.Copy(param.SourcePathName, pathAfter, param.OverrideName);
                                this.ReportMsg(string.Format(Resource.Export_Succ, param.SourceFileName, str), MessageType.Information);
                            }
                            catch
                            {
                                // Any copy failure is reported and sets the result to 1, and the
                                // loop goes on to the next destination.
                                this.ReportMsg(string.Format(Resource.Export_Err, param.SourceFileName), MessageType.error);
                                iRetVal = 1;
                            }
                        }
                        return iRetVal;
                    }
                    else
                    {
                        string success = "";
                        if (param.RetainOrgName)
                        {
                            // Lower-casing lets the ".pdf" check below also match an upper-case
                            // extension in this branch.
                            success = param.DestFileName.ToLower();
                        }
                        else
                        {
                            //我们只用修改目标文件即可。
                            success = ReName(param.SourceFileName);
                        }
                        // A name that already contains ".pdf" is used as it is; otherwise ".pdf"
                        // is appended, e.g. "page1" becomes "page1.pdf".
                        if (success.Contains(".pdf"))
                        {

                            if (param.KeepFileName)
                            {
                                iRetVal = CopyFile2MultiPath(exportPath, param.SourcePathName, modifyOutPutName(), param.OverrideName);
                            }
                            else
                            {
                                iRetVal = CopyFile2MultiPath(exportPath, param.SourcePathName, success, param.OverrideName);
                            }
                        }
                        else
                        {
                            if (param.KeepFileName)
                            {
                                // A kept name that modifyOutPutName built already ends in ".pdf".
                                string keptName = modifyOutPutName();
                                iRetVal = CopyFile2MultiPath(exportPath, param.SourcePathName, keptName.EndsWith(".pdf") ? keptName : keptName + ".pdf", param.OverrideName);
                            }
                            else
                            {
                                iRetVal = CopyFile2MultiPath(exportPath, param.SourcePathName, success + ".pdf", param.OverrideName);
                            }
                        }
                        // A nonzero copy result is reported once here and returned as 1.
                        if (iRetVal != 0)
                        {
                            this.ReportMsg(Resource.IDS_FAIL, MessageType.error);
                            return 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.ReportMsg(ex.ToString(), MessageType.error);
                return 1;

            }
            return 0;
        }


        /// <summary>
        /// Builds a kept name from DestFileName. It cuts the name at its last "_pdf" (or at "_ps"
        /// if there is no "_pdf"), drops the first RemoveFileNameLen characters, optionally appends
        /// a trailing page number, and adds ".pdf". Example: "XYpage_pdf" with RemoveFileNameLen 2
        /// becomes "XYpage", then "page", then "page.pdf".
        /// </summary>
        private string modifyOutPutName()
        {
            string x = param.DestFileName;

            FileType tempFileType = FileType.PDF;
            // The initial PDF value is always overwritten below, and "_pdf" wins when both markers
            // occur.
            if (x.Contains("_pdf")) tempFileType = FileType.PDF;
            else if (x.Contains("_ps")) tempFileType = FileType.PS;
            else tempFileType = FileType.NONE;

            if (tempFileType == FileType.NONE) return param.DestFileName;

            int n = 0;

            switch (tempFileType)
            {
                // The marker is cut only when it sits after position 0, so a name that starts with
                // it keeps it.
                case FileType.PDF: n = x.LastIndexOf("_pdf"); if (n > 0)x = x.Remove(n); break;
                case FileType.PS: n = x.LastIndexOf("_ps"); if (n > 0) x = x.Remove(n); break;
            }

            // When the name is shorter than the prefix to remove, the untrimmed DestFileName is
            // returned without ".pdf" added.
            if (x.Length < param.RemoveFileNameLen)
            {
                return param.DestFileName;
            }
            else
            {
                x = x.Substring(param.RemoveFileNameLen);
                if (param.RetainPageNum)
                {
                    x += fetchRetainNum();
                }
            }
            return x + ".pdf";
        }

        /// <summary>
        /// Keeps the part after the last backslash, or the whole string when there is none. With
        /// OverrideName, that part is rebuilt from the OutputNewName pattern and given a .pdf
        /// extension; otherwise DestFileName is returned unchanged.
        /// </summary>
        private string ReName(string strPathName)
        {
            int pos = strPathName.LastIndexOf('\\');
            string strOrigin = strPathName.Substring(pos + 1);

            if (param.OverrideName)
            {
                RenameDestFileWithPattern(ref strOrigin, param.OutputNewName);
                // The comparison is case-sensitive, so "a.PDF" becomes "a.PDF.pdf".
                if (Path.GetExtension(strOrigin).CompareTo(".pdf") != 0)
                {
                    strOrigin += ".pdf";
                }
                return strOrigin;
            }
            else
            {
                return (param.DestFileName);
            }
        }

        /// <summary>
        /// Splits a name of the form Node_File_pNNNN_VNN.ext into its parts and substitutes them
        /// for the placeholders in strPattern. Example: "N1_story_p0003_V02.pdf" with the pattern
        /// "&lt;JobName&gt;_&lt;FileName&gt;_&lt;PageNo&gt;" and job "J" gives node "N1", version
        /// "V02", page "p0003" and file "story", so the result is "J_story_p0003". The method
        /// returns true in every case.
        /// </summary>
        bool RenameDestFileWithPattern(ref string strDestFileName, string strPattern)
        {
            string[] strValid = new string[] {param.JobName,
                "","","" };
            string[] strPatternNoSep = { "<JobName>", 
                "<NodeID>", 
                "<FileName>", 
                "<PageNo>" };

            //输出文件名为空
            if (strDestFileName.Length == 0)
            {
                // With an empty name every placeholder except <JobName> becomes empty, e.g.
                // "<JobName>_<PageNo>" becomes "J_".
                strDestFileName = strPattern;
                for (int i = 0; i < 4; ++i)
                {
                    strDestFileName = strDestFileName.Replace(strPatternNoSep[i], strValid[i]);
                }
                return true;
            }
            string strFirstFileName = strDestFileName.Substring(strDestFileName.LastIndexOf('\\') + 1);//获取D:\test.pdf文件的名字test.pdf
            int iPosNodeID = strFirstFileName.IndexOf('_');

            if (iPosNodeID != -1) { strValid[1] = strFirstFileName.Substring(0, iPosNodeID); }//获取节点名
            // Without an underscore iPosNodeID is -1, so the node stays empty and Substring(0)
            // keeps the whole name.
            strFirstFileName = strFirstFileName.Substring(iPosNodeID + 1);//获取文件名     
            int iPosDot = strFirstFileName.LastIndexOf('.');

            if (iPosDot != -1) { strFirstFileName = strFirstFileName.Substring(0, iPosDot); } //去掉文件名后缀

            string vStr = "";
            iPosDot = strFirstFileName.LastIndexOf('_');
            if (iPosDot != -1)
            {
                string tstr = strFirstFileName.Substring(iPosDot + 1);
                // A version suffix is "V" followed by two digits, e.g. "V02", and it is removed
                // before the page part is looked for.
                if (tstr.Length == 3 && tstr[0] == 'V' && tstr[1] >= '0' && tstr[2] >= '0' && tstr[1] <= '9' && tstr[2] <= '9')
                {
                    vStr = tstr;
                    //判断文件名是否包含版本号
                    strFirstFileName = strFirstFileName.Substring(0, iPosDot);
                    iPosDot = strFirstFileName.LastIndexOf('_');
                    tstr = strFirstFileName.Substring(iPosDot + 1);
                }
                // A page part is "p" followed by four digits, e.g. "p0003"; once one is found the
                // version is not put back.
                if (iPosDot != -1 && tstr.Length == 5 && tstr[0] == 'p' && char.IsDigit(tstr[1]) &&
                    char.IsDigit(tstr[2]) && char.IsDigit(tstr[3]) && char.IsDigit(tstr[4]))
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
                    // When no page part is found, the version is restored so that <FileName> keeps
                    // it, e.g. "story_V02".
                    strFirstFileName = strFirstFileName + "_";
                    strFirstFileName = strFirstFileName + vStr;
                }
            }

            strValid[2] = strFirstFileName;
            strDestFileName = strPattern;

            for (int i = 0; i < 4; ++i)
            {
                // An empty value also removes the underscore before its placeholder, so
                // "<FileName>_<PageNo>" with no page gives "story" rather than "story_".
                if (strValid[i].Length == 0)
                {
                    strDestFileName = strDestFileName.Replace("_" + strPatternNoSep[i], strValid[i]);
                }
                strDestFileName = strDestFileName.Replace(strPatternNoSep[i], strValid[i]);
            }

            return (true);
        }

        /// <summary>
        /// Takes the last segment of DestFileName that starts with "_" and drops its extension. It
        /// returns that segment when the rest after the underscore is all digits, e.g. "a_0007.pdf"
        /// gives "_0007"; otherwise it returns an empty string.
        /// </summary>
        private string fetchRetainNum()
        {
            string x = param.DestFileName.Substring(param.DestFileName.LastIndexOf("_"));
            if (x.LastIndexOf(".") != -1) x = x.Remove(x.LastIndexOf("."));
            if (IsNum(x)) return x;
            else return "";
        }
        private bool IsNum(string strNum)
        {
            bool bResult = true;
            char[] str = strNum.ToCharArray();
            // The loop starts at index 1 because index 0 holds the underscore from fetchRetainNum,
            // so a string of one character or less counts as numeric.
            for (int i = 1; i < str.Length; i++)
            {
                if (str[i] < '0' || str[i] > '9')
                {
                    bResult = false;
                    break;
                }
            }
            return bResult;
        }
    }
}
