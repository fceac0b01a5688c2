namespace Founder.Brabetra.JTP.SimpleJTP.DotExport
{
	using System;
	using System.Xml;

	using Founder.Workflow.Document;
	using Founder.Brabetra;

	/// <summary>
	/// 	<para>BaseTiffExportParam – TIFF 导出功能处理器的参数类的基类。</para>
	/// </summary>
	/// <remarks>
	/// 	<para>TIFF 导出功能处理器的参数类应该继承自当前类，通过实现当前类的<see cref="P:Founder.Workflow.Document.IData{InputType}.Dest"/>
	/// 属性，处理参数的处理结果数据，作为各个处理器的输入。</para>
	/// 	<para>目前，主要的 TIFF 导出参数有：</para>
	/// 	<list type="table">
	/// 		<listheader>
	/// 			<term>TIFF 导出参数</term>
	/// 			<description>说明</description>
	/// 		</listheader>
	/// 		<item>
	/// 			<term><see cref="P:Founder.Brabetra.JTP.SimpleJTP.DotExport.BaseTiffExportParam.BmpDPI"/></term>
	/// 			<description></description>
	/// 		</item>
	/// 		<item>
	/// 			<term><see cref="P:Founder.Brabetra.JTP.SimpleJTP.DotExport.BaseTiffExportParam.Compress"/></term>
	/// 			<description></description>
	/// 		</item>
	/// 		<item>
	/// 			<term><see cref="P:Founder.Brabetra.JTP.SimpleJTP.DotExport.BaseTiffExportParam.OverrideName"/></term>
	/// 			<description></description>
	/// 		</item>
	/// 		<item>
	/// 			<term><see cref="P:Founder.Brabetra.JTP.SimpleJTP.DotExport.BaseTiffExportParam.BrainNew"/></term>
	/// 			<description></description>
	/// 		</item>
	/// 		<item>
	/// 			<term><see cref="P:Founder.Brabetra.JTP.SimpleJTP.DotExport.BaseTiffExportParam.ExportEMP"/></term>
	/// 			<description></description>
	/// 		</item>
	/// 		<item>
	/// 			<term><see cref="P:Founder.Brabetra.JTP.SimpleJTP.DotExport.BaseTiffExportParam.DelProofLine"/></term>
	/// 			<description></description>
	/// 		</item>
	/// 		<item>
	/// 			<term><see cref="P:Founder.Brabetra.JTP.SimpleJTP.DotExport.BaseTiffExportParam.DelDotFile"/></term>
	/// 			<description></description>
	/// 		</item>
	/// 		<item>
	/// 			<term><see cref="P:Founder.Brabetra.JTP.SimpleJTP.DotExport.BaseTiffExportParam.OutputName"/></term>
	/// 			<description></description>
	/// 		</item>
	/// 		<item>
	/// 			<term><see cref="P:Founder.Brabetra.JTP.SimpleJTP.DotExport.BaseTiffExportParam.TiffExportDirList"/></term>
	/// 			<description></description>
	/// 		</item>
	/// 	</list>
	/// </remarks>
	[Serializable]
	public abstract class BaseTiffExportParam : BaseParam<JDF.TiffExport>, IParam<JDF.TiffExport>
	{
		/// <summary>
		/// 	<para>获取或设置 BMP 位图的输出分辨率。</para>
		/// </summary>
		public int BmpDPI
		{
			get;
			private set;
		}

		/// <summary>
		/// 	<para>获取或设置输出 TIFF 文件的压缩方式。</para>
		/// </summary>
		public int Compress
		{
			get;
			private set;
		}

		/// <summary>
		/// 	<para>获取或设置 TIFF 文件 输出重名时的处理方式；</para>
		/// <para><c>False</c>		-给文件重命名然后输出；</para>
		/// <para><c>True</c>		-替换重名的文件，直接输出。</para>
		/// </summary>
		public bool OverrideName
		{
			get;
			private set;
		}

		/// <summary>
		/// 	<para>获取或设置 TIFF 文件的导出方式；</para>
		/// <para><c>False</c>		-传统导出；</para>
		/// <para><c>True</c>		-版胆方式导出。</para>
		/// </summary>
		/// <remarks>
		///	<para><c>True</c>		-版胆方式导出，将按照JDF描述文件中的文件名命名保存输出文件，效率更高。</para>
		/// </remarks>
		public bool BrainNew
		{
			get;
			private set;
		}

		/// <summary>
		/// 	<para>获取或设置输出的彩色文件的类型；</para>
		/// <para><c>False</c>		-输出 TIFF 格式的彩色文件；</para>
		/// <para><c>True</c>		-输出 EMP 格式的彩色文件；</para>
		/// </summary>
		public bool ExportEMP
		{
			get;
			private set;
		}

		/// <summary>
		/// 	<para>获取或设置是否在输出的色样条文件中去掉过程色块；</para>
		/// <para><c>False</c>		-不去掉过程色块；</para>
		/// <para><c>True</c>		-去掉过程色块。</para>
		/// </summary>
		public bool DelProofLine
		{
			get;
			private set;
		}

		/// <summary>
		/// 	<para>获取或设置是否在输出文件后删除 dot 文件；</para>
		/// <para><c>False</c>		-不去删除 dot 文件；</para>
		/// <para><c>True</c>		-去删除 dot 文件。</para>
		/// </summary>
		public bool DelDotFile
		{
			get;
			private set;
		}

		/// <summary>
		/// 	<para>获取或设置输出文件的文件名处理规则。</para>
		/// </summary>
		public string OutputName
		{
			get;
			private set;
		}

		/// <summary>
		/// 	<para>获取或设置输出文件目录列表。</para>
		/// <para>用分号（；） 分割多个目录。</para>
		/// </summary>
		public string TiffExportDirList
		{
			get;
			private set;
		}
		
		/// <summary>
		/// 	<para>获取或设置输出文件的高清低清状态；</para>
		/// <para><c>False</c>		-低清输出；</para>
		/// <para><c>True</c>		-高清输出。</para>
		/// </summary>
		public bool HighResTiff
		{
			get; 
			private set; 
		}

		/// <summary>
		/// 	<para>获取或设置输出文件的低清 DPI 值。</para>
		/// </summary>
		public float LowResTiffVal
		{
			get; 
			private set; 
		}

		/// <summary>
		/// 	<para>获取或设置输出文件的操作类。</para>
		/// </summary>
		public IOper AsOper
		{
			get; 
			private set; 
		}

		/// <summary>
		/// 	<para>获取或设置是否建立子文件夹。</para>
		/// </summary>
		public bool SubDirectoryEnable
		{
			get;
			private set;
		}


		/// <summary>
		/// 	<para>获取或设置重命名规则。</para>
		/// </summary>
		public string NameRule
		{
			get;
			private set;
		}


		/// <summary>
		/// 	<para>获取或设置是否删除已有文件。</para>
		/// </summary>
		public bool ClearDir
		{
			get;
			private set;
		}

		/// <summary>
		/// 	<para>获取或设置是否将TIFF文件命名为连续编码。</para>
		/// </summary>
		public bool NumFileName
		{
			get;
			private set;
		}


		/// <summary>
		/// 	<para>获取或设置分色文件序号(从1开始)</para>
		/// </summary>
		public static int FileInx { get; set; }
		/// <summary>
		/// 	<para>实现 TIFF 导出处理器参数的解析规则。</para>
		/// </summary>
		public override void ParseParam()
		{
			// The job root must contain an OutputParams element. Otherwise this returns null and
			// the next line throws NullReferenceException.
			XmlElement outputParam = (XmlElement)Oper.Root.SelectSingleNode(".//OutputParams");
#region 面板上参数的类型转换

			BmpDPI = outputParam.JDFInt("FZ_BmpDPI");
			// A missing attribute yields an empty string, which GetCompress maps to LZW (2).
			Compress = GetCompress(outputParam.GetAttribute("FZ_TiffCompression"));
			// OverrideName is true only when FZ_DealSameFile equals "replace", ignoring case. A
			// missing attribute or any other value gives false, which means rename.
			OverrideName = string.Compare(outputParam.GetAttribute("FZ_DealSameFile"), "replace", true) == 0;
			BrainNew = outputParam.JDFBool("FZ_BrainNew");
			ExportEMP = outputParam.JDFBool("FZ_ExportEMP");
			DelProofLine = outputParam.JDFBool("FZ_DeleteProofLine");
			DelDotFile = outputParam.JDFBool("FZ_DeleteDotFile");
			OutputName = outputParam.GetAttribute("FZ_OutputName");
			TiffExportDirList = outputParam.GetAttribute("FZ_OutputPath");
			HighResTiff = outputParam.JDFBool("FZ_HighResTiff", false);
			LowResTiffVal = outputParam.JDFFloat("FZ_LowResTiffVal", 300);
			NameRule = outputParam.GetAttribute("FZ_NameRule");
			SubDirectoryEnable = outputParam.JDFBool("FZ_SubDirectoryEnable", false);
			AsOper = Oper.Oper;
#region 读取注册表决定是否清空目录、将TIFF文件以数字重命名
			// OpenSubKey returns null when the key is absent, and rk.GetValue would then throw.
			// The key must exist on the machine.
			using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Founder\Brabetra"))
			{
				// A missing value falls back to "false". A stored value must be a string, or the
				// cast throws. bool.Parse accepts only "true" or "false" (any case, surrounding
				// whitespace allowed) and throws FormatException on anything else.
				if (bool.Parse((string)rk.GetValue("DotExporClearDirt", "false")))
				{
					ClearDir = true;
				}
				else
				{
					ClearDir = false;
				}
				if (bool.Parse((string)rk.GetValue("DotExportNumberFileName", "false")))
				{
					NumFileName = true;
				}
				else
				{
					NumFileName = false;
				}
			}
#endregion
			// FileInx is static and shared by every parameter instance. It is reset only for the
			// first divided page, so numbering runs on across pages. Example: page 0 with four
			// colours takes 1 to 4, and page 1 starts at 5.
			if (DividedIndex == 0)
			{
				FileInx = 1;
			}
#endregion
		}

		/// <summary>
		/// 	<para>根据字符串的值得到压缩方式的枚举值。</para>
		/// 	<para>默认的压缩方式应为 LZW 压缩。</para>
		/// </summary>
		/// <param name="compress">表示压缩方式的字符串。</param>
		/// <returns>根据字符串的值返回压缩方式的枚举值。</returns>
		private static int GetCompress(string compress)
		{
			// The returned code is the position in this array: G3=0, G4=1, LZW=2, PackBits=3,
			// None=4. Reordering it changes the codes handed on. Matching ignores case.
			string[] comps = { "G3", "G4", "LZW", "PackBits", "None" };
			for (int k = 0; k < comps.Length; ++k)
			{
				if (0 == string.Compare(compress, comps[k], true))
					return k;
			}
			// Null, empty or unrecognised names all fall back to LZW.
			return 2;	// 默认压缩方式 - LZW 压缩
		}


		/// <summary>
		/// 	<para>当前参数类的数据源路径。</para>
		/// </summary>
		public override string SourcePathName
		{
			// These four path properties always throw. Callers must not read them on a TIFF export
			// parameter.
			get { throw new System.NotSupportedException(); }
		}

		/// <summary>
		/// 	<para>当前参数类的数据源文件名称。</para>
		/// </summary>
		public override string SourceFileName
		{
			get { throw new System.NotSupportedException(); }
		}

		/// <summary>
		/// 	<para>当前参数类的数据目的路径。</para>
		/// </summary>
		public override string DestPathName
		{
			get { throw new System.NotSupportedException(); }
		}

		/// <summary>
		/// 	<para>当前参数类的数据目的文件名称。</para>
		/// </summary>
		public override string DestFileName
		{
			get { throw new System.NotSupportedException(); }
		}
	}
}
