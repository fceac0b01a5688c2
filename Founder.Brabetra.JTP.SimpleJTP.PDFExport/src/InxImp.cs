/*
 * Reads an INX descriptor XML file into memory and builds the request XML for decrypting it.
 * InxImp.Load fills every property from the FileAttribute element and its Num1..NumN children.
 * EPXOper.GetInxFile wraps Load, so callers get either a loaded instance or null.
 * GetDecryActionXml takes a loaded InxImp and hashes its TimeStamp together with
 * PDFExportJTP.Dongle into a numeric password. It writes that password, with the source,
 * destination and numbering settings, into a single FileName element. The properties are read-only
 * views of fields that only the constructor and Load assign.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;

using Founder.Brabetra.JTP;
using Founder.Brabetra.JTP.SimpleJTP;
using Founder.Brabetra.JTP.SimpleJTP.JDF;

using Founder.Collections;
using Founder.Workflow.Document;
using Founder.Workflow.Process;

namespace Founder.Brabetra.JTP.SimpleJTP.PDFExport
{
    /// <summary>
    /// One split file listed in an INX descriptor: its name, its page count from PageNum, and its
    /// first and last page from PageRange. Load adds an instance only when the range parses as two
    /// numbers.
    /// </summary>
    public class InxSplitFile
    {
        public string m_strFileName;
        public int m_nPageNum;
        public int m_nFromPage;
        public int m_nToPage;

        public InxSplitFile()
        {
            m_strFileName = "";
            m_nPageNum = 0;

            m_nFromPage = 0;
            m_nToPage = 0;

        }
    }

    public class InxImp
    {
        public string InxXml
        {
            get { return m_strInxXml; }
        }

        public int FileNum
        {
            get { return m_nFileNum; }
        }

        public int TotalPage
        {
            get { return m_nTotalPage; }
        }

        public string PageSize
        {
            get { return m_strPageSize; }
        }

        public int BaseTemplatePage
        {
            get { return m_nBaseTemplatePage; }
        }

        public int FormReuseType
        {
            get { return m_nFormReuseType; }
        }

        public int EncryptType
        {
            get { return m_nEncrypt; }
        }

        public int PreviewExist
        {
            get { return m_nPreviewExist; }
        }

        public string TimeStamp
        {
            get { return m_strTimeStamp; }
        }

        public List<InxSplitFile> SplitFileList
        {
            get { return m_strSplitFileList; }
        }

        public string JobPath
        {
            get
            {
                string strResult = "";

                // Returns the directory part of the loaded path, cut at the last backslash and
                // without a trailing one: C:\jobs\a\b.inx gives C:\jobs\a. The path must contain a
                // backslash, because LastIndexOf returns -1 otherwise and Substring(0, -1) throws;
                // before Load the path is empty, so the same applies.
                int nIndex = m_strInxXml.LastIndexOf("\\");
                strResult = m_strInxXml.Substring(0, nIndex);

                return strResult;
            }
        }


        /// <summary>
        /// These defaults stay in place for optional attributes absent from the file: PageSize
        /// "unknown", BaseTemplatePage 1, FormReuseType 1, Encrypt 0 and PreviewExist 0.
        /// </summary>
        public InxImp()
        {
            m_strInxXml = "";
            m_nFileNum = 0;
            m_nTotalPage = 0;
          m_strPageSize = "unknown";
          m_nBaseTemplatePage = 1;
          m_nFormReuseType = 1;
            m_nEncrypt = 0;
            m_nPreviewExist = 0;
            m_strTimeStamp = "";
            m_strSplitFileList = new List<InxSplitFile>();

        }

        /// <summary>
        /// Returns false if any step throws: a missing file, malformed XML, no FileAttribute
        /// element, no Num, TotalPages or TimeStamp attribute, or a non-numeric value. Fields
        /// assigned before the failure keep their new values, and the path is stored even when
        /// loading fails.
        /// </summary>
        public bool Load(string strInxFile)
        {
            bool bResult = true;

            m_strInxXml = strInxFile;
            try
            {
                XmlDocument Doc = new XmlDocument();
                Doc.PreserveWhitespace = true;
                Doc.Load(m_strInxXml);
                XmlElement root = Doc.DocumentElement;

                //xml 文件属性字段获取
                XmlNode FileAttribNode = root.SelectSingleNode("FileAttribute");
                m_nFileNum = int.Parse(FileAttribNode.Attributes["Num"].Value);
                m_nTotalPage = int.Parse(FileAttribNode.Attributes["TotalPages"].Value);
                if (FileAttribNode.Attributes["PageSize"] != null)
                {
                    m_strPageSize = FileAttribNode.Attributes["PageSize"].Value;
                }

                XmlAttribute attr = FileAttribNode.Attributes["BaseTemplatePage"];
                if (attr != null)
                {
                    m_nBaseTemplatePage = int.Parse(attr.Value);
                }

                attr = FileAttribNode.Attributes["FormReuseType"];
                if (attr != null)
                {
                    m_nFormReuseType = int.Parse(attr.Value);
                }

                attr = FileAttribNode.Attributes["Encrypt"];
                if (attr != null)
                {
                    m_nEncrypt = int.Parse(attr.Value);
                }

                attr = FileAttribNode.Attributes["PreviewExist"];
                if (attr != null)
                {
                    m_nPreviewExist = int.Parse(attr.Value);
                }

                // TimeStamp is required, unlike the optional attributes above, because a missing
                // one throws and makes Load return false. GetInxPassword later hashes this value.
                m_strTimeStamp = FileAttribNode.Attributes["TimeStamp"].Value;

                //get all node
                for (int i = 0; i < m_nFileNum; ++i)
                {
                    // Children are looked up by the names Num1 through Num<FileNum>. A missing
                    // child is skipped, so SplitFileList can hold fewer than FileNum entries. A
                    // child that exists but lacks Name, PageNum or PageRange makes the whole Load
                    // fail.
                    string strNum = string.Format("Num{0}", i + 1);
                    XmlNode childNode = FileAttribNode.SelectSingleNode(strNum);
                    XmlNode subChild = null;

                    char[] strSpilt = { ' ' };

                    if (childNode != null)
                    {
                        InxSplitFile pSplitFile = new InxSplitFile();

                        //FileName
                        subChild = childNode.SelectSingleNode("Name");
                        pSplitFile.m_strFileName = subChild.InnerText;

                        //PageNum
                        subChild = childNode.SelectSingleNode("PageNum");
                        pSplitFile.m_nPageNum = int.Parse(subChild.InnerText);

                        subChild = childNode.SelectSingleNode("PageRange");
                        // PageRange holds two numbers separated by spaces, and runs of spaces are
                        // allowed. For "3  7", FromPage is 3 and ToPage is 7. Any other count of
                        // parts, such as "3" or "3 5 7", drops this entry without failing Load.
                        string[] resultStrings = subChild.InnerText.Split(strSpilt, StringSplitOptions.RemoveEmptyEntries);
                        if (resultStrings.Length == 2)
                        {
                            pSplitFile.m_nFromPage = int.Parse(resultStrings[0]);
                            pSplitFile.m_nToPage = int.Parse(resultStrings[1]);

                            // The list is never cleared, so calling Load again on the same
                            // instance appends to the entries from the earlier call.
                            m_strSplitFileList.Add(pSplitFile);
                        }
                    }
                }
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;
        }

        private string m_strInxXml;
        private int m_nFileNum;
        private int m_nTotalPage;

        private string m_strPageSize;
        private int m_nBaseTemplatePage;
        private int m_nFormReuseType;


        private string m_strTimeStamp;
        private int m_nEncrypt;
        private int m_nPreviewExist;
        private List<InxSplitFile> m_strSplitFileList;
    }

    public class EPXOper
    {
        /// <summary>
        /// A load failure is reported to the caller only as null; the exception itself is not
        /// passed on.
        /// </summary>
        public static InxImp GetInxFile(string strInxPath)
        {
            InxImp pInxImp = new InxImp();

            if (pInxImp.Load(strInxPath))
            {
                return pInxImp;
            }
            else
                return null;
        }

        /// <summary>
        /// Rolling string hash: for each character, result = result * 32 - result + char, which is
        /// result * 31 + char, kept in 32 bits. For "ab": 0 becomes 97, then 97 * 31 + 98 = 3105.
        /// Equal strings always give equal values, which GetInxPassword relies on.
        /// </summary>
        private static uint GetHashCode(string strValue)
        {
            uint dwResult = 0;

            int nIndex = 0;
            int nCut = strValue.Length;

            for (int i = 0; i < nCut; ++i  )
            {
               dwResult = (uint)(((int)(dwResult) << 5) - dwResult + strValue[nIndex++]);
            }

            return dwResult;
        }

        /// <summary>
        /// Returns the text of an InxDecrypt document holding one FileName element. Its attributes
        /// carry the source and destination paths, the derived password, the single-page flag, the
        /// start number, a fixed overlaymask of 0 and the output number format.
        /// </summary>
        public static string GetDecryActionXml(InxImp inxImp, string source, string dst, int single, int startNum)
        {
            string strResult = "";

           XmlDocument doc = new XmlDocument();
           doc.LoadXml("<InxDecrypt></InxDecrypt>");
           doc.PreserveWhitespace = true;
           XmlElement root = doc.DocumentElement;

           XmlElement FileElem = doc.CreateElement("FileName");
           FileElem.SetAttribute("inxpath", source);
           FileElem.SetAttribute("password", GetInxPassword(inxImp));

           FileElem.SetAttribute("dstInxpath", dst);
           FileElem.SetAttribute("singlePage", single.ToString());
           FileElem.SetAttribute("startnum", startNum.ToString());

           FileElem.SetAttribute("overlaymask", "0");
           FileElem.SetAttribute("numformat", "_{0:d8}.pdf");

           // The root has no children at this point, so FirstChild is null, and InsertAfter with a
           // null reference node places the element first under the root.
           root.InsertAfter(FileElem, root.FirstChild);
           strResult = doc.InnerXml;

           return strResult;              
        }

        /// <summary>
        /// The password is the decimal text of the hash of TimeStamp, a space and the text of
        /// PDFExportJTP.Dongle. Two InxImp instances with the same TimeStamp therefore get the same
        /// password under the same Dongle value.
        /// </summary>
        private static string GetInxPassword(InxImp inxImp)
        {
            String MAGIC = inxImp.TimeStamp;

             MAGIC = MAGIC +" "+ PDFExportJTP.Dongle.ToString();
             MAGIC = GetHashCode(MAGIC).ToString();      

            return MAGIC;
        }


    }
}
