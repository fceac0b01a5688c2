/*
 * Reads the dot run list of a JDF document and groups its FileSpec entries into one TiffExport per
 * job number. Each page gets its plates, source and file name, resolution, page number and size.
 */
namespace Founder.Brabetra.JTP.SimpleJTP.DotExport.JDF
{
	using System;
	using System.Collections.Generic;
	using System.Xml;
	using Founder.Workflow.Document;

	/// <summary>
	/// 	<para><c>ParseTIFList</c> - <c>TIFF</c> 导出处理器的解析类。</para>
	/// </summary>
	public class ParseTIFList
	{
		/// <summary>
		/// Parse sets this field, and DocElement and InitTiffPage read it, so Parse must run before
		/// either of them.
		/// </summary>
		public XmlDocument Doc;
		public XmlElement DocElement
		{
			get { return Doc.DocumentElement; }
		}

		/// <summary>
		/// 解析JDF。
		/// </summary>
		/// <param name="oper"></param>
		/// <returns>解析JDF中"Dot"节点返回为页list</returns>
		public TiffExport[] Parse(OperItem oper)
		{
			Doc = oper.Jdf;
			XmlNode dotRunlist = DocElement.SelectSingleNode(@".//RunList[@ID='in_Dot']");
			XmlNodeList dotLayoutElementNodes = dotRunlist.SelectNodes(@".//LayoutElement");

			int maxJobNumber = GetMaxJobNo(dotLayoutElementNodes);
			// Pages are indexed by job number from 0 to the maximum, so a gap in the numbering
			// leaves an empty TiffExport. With no layout elements, a single empty page is
			// returned.
			TiffExport[] tiffPages = new TiffExport[maxJobNumber + 1];
			InitTiffPage(maxJobNumber + 1, tiffPages);

			return tiffPages;
		}

		#region **JDF 解析**
		/// <summary>
		/// 传入版面元素列表，获取最大作业号
		/// </summary>
		/// <param name="panes"></param>
		/// <returns></returns>
		private static int GetMaxJobNo(XmlNodeList panes)
		{
			int jobNo = 0;
			foreach (XmlElement pane in panes)
			{
				XmlElement fileSpec = (XmlElement)pane.SelectSingleNode("FileSpec");
				// int.Parse throws when JobNo is not a number. Because the running maximum starts
				// at 0, negative job numbers are never counted.
				int id = int.Parse(fileSpec.GetAttribute("JobNo"));
				if (id > jobNo)
					jobNo = id;
			}
			return jobNo;
		}

		private void InitTiffPage(int count, TiffExport[] pages)
		{
			for (int i = 0; i < count; ++i)
			{
				XmlNodeList docList = DocElement.SelectNodes(@".//RunList[@ID='in_Dot']//FileSpec[@JobNo='" + i + "']");
				pages[i] = new TiffExport();
				for (int k = 0; k < docList.Count; ++k)
				{
					GetTiffPageInfo((XmlElement)docList[k], pages[i]);
				}
			}
		}

		private static void GetTiffPageInfo(XmlElement obj, TiffExport page)
		{
			string filePath = obj.GetAttribute("FileName");
			string color = obj.GetAttribute("SeparationName");

			page.AddPlate(PlateFile.New(color, filePath));
			// Example: page_600_Cyan.tif with separation Cyan gives page_600_Cyan, then page_600
			// once the _Cyan suffix and its underscore are removed. If RemoveNodeID leaves that
			// unchanged, FileName becomes page and Resolution becomes 600.
			string sName = System.IO.Path.GetFileName(filePath);
			string sepName = color.ValidFileName();
			sName = sName.Remove(sName.LastIndexOf('.'));
			if (sName.EndsWith(sepName))
			{
				sName = sName.Remove(sName.Length - sepName.Length - 1);
			}
			// Every FileSpec of a job overwrites these fields, so the last one wins, while its
			// plates keep accumulating on the same page.
			page.SourceFile = sName;

			sName = sName.RemoveNodeID();
			page.FileName = sName.Substring(0, sName.LastIndexOf('_'));
			page.Resolution = sName.Substring(sName.LastIndexOf('_') + 1);
			page.PageNum = SimplizedFileName.GetPageNum(filePath);

			page.TiffWidth = obj.JDFInt("Width");
			page.TiffHeight = obj.JDFInt("Height");
		}
		#endregion **JDF 解析**
	}
}
