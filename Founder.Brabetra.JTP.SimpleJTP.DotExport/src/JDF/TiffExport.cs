using Founder.Workflow.Document;
using System;

namespace Founder.Brabetra.JTP.SimpleJTP.DotExport.JDF
{
	/// <summary>
	/// <c>TiffExport</c>- 描述 TIFF 导出处理器数据类型。
	/// </summary>
	/// <remarks>
	/// 此类型的数据主要用于 <strong> NBP-TIFF 导出处理器</strong>中。
	/// </remarks>
	[Serializable]
	public class TiffExport : TiffPage, ITiffExport
	{
		public string FileName { get; set; }
		public string Resolution { get; set; }
		/// <summary>
		/// Stored as text. The parser sets it, and the naming methods in TiffExportParam overwrite
		/// it.
		/// </summary>
		public string PageNum { get; set; }
		
		public int TiffWidth{get;set;}
		public int TiffHeight{get;set;}

		/// <summary>
		/// The explicit implementation reports the interface type ITiffExport rather than the
		/// concrete class.
		/// </summary>
		Type IDocData.DataType
		{
			get { return typeof(ITiffExport); }
		}
	}
}
