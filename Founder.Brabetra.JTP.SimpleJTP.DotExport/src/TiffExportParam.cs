/*
 * Builds the output plate list for one TIFF export page. Each source separation gets an output
 * file name chosen by NameRule and BrainNew, plus an extension chosen by export mode.
 * SimpleDotName and BrainNewName also write Source.PageNum, which GetExtName then reads. The
 * static FileInx counter numbers files across pages when NumFileName is on.
 */
namespace Founder.Brabetra.JTP.SimpleJTP.DotExport
{
	using System;
	using System.Linq;
	using System.IO;

	using Founder.Workflow.Document;
	using Founder.Brabetra;
	using Founder.Collections;
	using Founder.Workflow.Process;
	using Founder.Brabetra.JTP.SimpleJTP.DotExport.JDF;

	/// <summary>
	/// 	<para>TiffExportParam - 导出 JDF 描述文件中指定的文件到指定的目录。</para>
	/// </summary>
	/// <remarks>
	/// 	<para><strong>有关此类中 <c>Dest</c> 方法的说明</strong></para>
	/// 	<para><c>TiffExport</c> 方法作用是将 PS 路径下的分色文件按照指定的规则（版胆功能）导出到 PlateMaker 的路径下面。</para>
	/// </remarks>
	public class TiffExportParam : BaseTiffExportParam
	{
		#region **public method**

		/// <summary>
		/// 	<para>获取或设置 TIFF 导出功能处理器的参数类的数据目的端。</para>
		/// </summary>
		/// <returns>返回 PlateMaker 的输出路径列表。</returns>
		/// <remarks>
		/// 	<para><strong>关于 TIFF 的导出方式(TIFF - TIFF Exporter)处理器的详细说明</strong></para>
		///		<list type="table">
		///			<listheader>
		///				<term>导出方式</term>
		///				<description>说明</description>
		///			</listheader>
		///			<item>
		///				<term>传统导出</term>
		///				<description>	<para>JDF 文件中的文件名可能不符合 Windows 平台下文件命名规范，导致导出软件无法保存导出的 TIFF 文件。</para>
		///								<para>由于调用元印章软件的亚像素优化处理器，导致部分生僻字无法输出。</para>
		///								<para>功能：输出日灰文件中的 CMYK 四色 Tiff 文件，将指定路径下的 dot 文件导出到指定路径下面；将 emp 色样文件输出指定路径下面；TIFF/BMP 的分辨率设置</para>
		///				</description>
		///			</item>
		///			<item>
		///				<term>版胆方式导出</term>
		///				<description>	<para>将按照 JDF 描述文件中的文件名命名保存输出的 TIFF 文件，效率好于传统 TIFF 导出方式。</para>
		///				</description>
		///			</item>
		///		</list>
		/// </remarks>
		public override JDF.TiffExport Dest()
		{
			TiffExport p = new TiffExport();
			// When DelProofLine is set, the proof-line separation is skipped and gets no plate.
			PlateFile[] plates = Source.Colors
				.Where(o => !(DelProofLine && o == NameConst.ProofLineColor))
				.Select(color =>
				{
					string colorFilename = Path.GetFileNameWithoutExtension(Source[color].PathName);
					// The default name is the source file name without its extension. It is kept
					// when NameRule is neither simple nor rename and BrainNew is off.
					string ColorName = colorFilename;

					#region <指定日灰输出文件的重命名规则>

					// This runs for every separation, whatever the rule, so Source.PageNum is
					// refreshed from the resource service before GetExtName reads it.
					string InfoName = SimpleDotName(Source[color].PathName, color);

					// 输出为精简方式
					if (0 == string.Compare(this.NameRule, "simple", true))
					{
						// In simple mode, this name is still replaced below when BrainNew is on.
						ColorName = InfoName.ValidFileName();
					}
					// 输出为重命名方式
					else if (0 == string.Compare(this.NameRule, "rename", true))
					{
						// Rename mode passes !BrainNew to keep or drop the separation tokens. It
						// returns early, so BrainNew naming and numeric names never apply to it.
						ColorName = RenameFile(color, !BrainNew).ValidFileName();

						// 如果不是高清Tiff，添加前后分面的后缀
						if (!HighResTiff)        
						{
							// Front and back suffixes become _Front and _Back only when
							// HighResTiff is off.
							ColorName = ColorName.Replace("_正面", "_Front");
							ColorName = ColorName.Replace("_背面", "_Back");
							ColorName = ColorName.Replace("_Cara", "_Front");
							ColorName = ColorName.Replace("_Dorso", "_Back");
						}

						return PlateFile.New(color, ColorName + GetExtName(color));
					}

					// 为了版胆而进行的处理
					if (BrainNew)
					{
						ColorName = BrainNewName(Source[color].PathName, color);
					}
					#endregion </指定日灰输出文件的重命名规则>
					// 如果不是高清Tiff，添加前后分面的后缀
					if (!HighResTiff)        
					{
						ColorName = ColorName.Replace("_正面", "_Front");
						ColorName = ColorName.Replace("_背面", "_Back");
						ColorName = ColorName.Replace("_Cara", "_Front");
						ColorName = ColorName.Replace("_Dorso", "_Back");
					}
					// 将输出的TIFF文件重命名为5位数字文件名
					if (NumFileName)
					{
						// Example: FileInx 12 gives 00012 and leaves 13 for the next plate. The
						// counter is static, so it carries across pages until ParseParam resets it
						// to 1 for the page with DividedIndex 0.
						ColorName = string.Format("{0:D5}", FileInx++);
					}
					return PlateFile.New(color, ColorName + GetExtName(color));
				}).ToArray();
			foreach (PlateFile plate in plates)
				p.AddPlate(plate);
			return p;
		}
		#endregion **public method**
		/// <summary>
		/// 	<para>得到当前处理器可以处理的文件的后缀名。</para>
		/// </summary>
		/// <param name="color">当前分色文件的色彩。</param>
		/// <returns>此处理器可以识别的分色文件的后缀名。</returns>
		private string GetExtName(string color)
		{
			// Classic export uses .emp or .tif. BrainNew export puts the page number and
			// separation into the extension: with PageNum 3, Cyan gives .3CX, Black .3KX, and a
			// spot color Orange gives _Orange.3SX.
			if (!BrainNew)
				return ExportEMP ? ".emp" : ".tif";
			
			string ret;
			if (color.IsCMYK())
			{
				// 这里需要注意，中文黑版输出的是"KX"，而不是"黑X"
				if (color == "Black")   //黑版
					ret = "." + Source.PageNum + "KX";
				else
					ret = "." + Source.PageNum + color[0] + "X";
			}
			else
			{
				ret = "_" + color + "." + Source.PageNum + "SX";
			}
			return ret;
		}

		/// <summary>
		/// 	<para>按照重命名规则生成输出文件名。</para>
		/// </summary>
		/// <param name="FullSep">当前分色文件的色彩名称。</param>
		/// <param name="bReplaceSep">是否在文件名中替换色彩名称标记。</param>
		/// <remarks>
		/// 	<para>此处理器可以识别的重命名规则有：</para>
		/// 	<list type="table">
		/// 		<listheader>
		/// 			<term>规则标记</term>
		/// 			<description>解释标记的含义</description>
		/// 		</listheader>
		/// 		<item>
		/// 			<term>&lt;ShortSepName&gt;</term>
		/// 			<description>单字母色彩名称，黑色为 K，其他颜色取 NBP 页面文件中色彩名称的首字母</description>
		/// 		</item>
		/// 		<item>
		/// 			<term>&lt;FullSepName&gt;</term>
		/// 			<description>较完整的色彩名称，如：Black，Cyan，Magenta，Yellow</description>
		/// 		</item>
		/// 		<item>
		/// 			<term>&lt;FileName&gt;</term>
		/// 			<description>文件名</description>
		/// 		</item>
		/// 		<item>
		/// 			<term>&lt;Resolution&gt;</term>
		/// 			<description>分色文件的分辨率</description>
		/// 		</item>
		/// 		<item>
		/// 			<term>&lt;JobName&gt;</term>
		/// 			<description>作业名称</description>
		/// 		</item>
		/// 		<item>
		/// 			<term>&lt;NodeID&gt;</term>
		/// 			<description>作业节点标识</description>
		/// 		</item>
		/// 	</list>
		/// </remarks>
		#region 日灰输出文件重命名函数

		private string RenameFile(string FullSep, bool bReplaceSep)
		{
			string ret = OutputName.Replace("<JobName>", base.JobName);
			ret = ret.Replace("<NodeID>", base.NodeID);
			ret = ret.Replace("<FileName>", Source.FileName);
			ret = ret.Replace("<Resolution>", Source.Resolution);

			// Example: OutputName <FileName>_<Resolution> with FileName page, resolution 600 and
			// Cyan gives page_600_Cyan when bReplaceSep is true, and page_600 when it is false.
			if (!ret.Contains("<FullSepName>") && !ret.Contains("<ShortSepName>"))
			{
				if (bReplaceSep)
					ret = string.Format("{0}_{1}", ret, FullSep);
				return ret;
			}

			if (bReplaceSep)
			{
				ret = ret.Replace("<FullSepName>", FullSep);
				ret = ret.Replace("<ShortSepName>", FullSep2ShorSep(FullSep));
			}
			else
			{
				// Only tokens with a leading underscore are removed here; a separation token
				// without one stays in the name as written.
				ret = ret.Replace("_<FullSepName>", string.Empty);
				ret = ret.Replace("_<ShortSepName>", string.Empty);
			}

			return ret;
		}

		private static string FullSep2ShorSep(string sep)
		{
			// Black gives K and Magenta gives M when IsCMYKG accepts them; any other separation is
			// returned whole.
			if (sep.IsCMYKG())
			{
				if (sep == "Black")
					return "K";
				else
					return sep[0].ToString();
			}
			return sep;
		}

		private string SimpleDotName(string pathName, string color)
		{
			string newName = string.Empty;
			IResourceService rsrvSvc = ExtPoint.Services.Find<IResourceService>();
			DotDisplayName dotDisplayName = rsrvSvc.GetDotDisplayName(pathName, color);
			if (!string.IsNullOrEmpty(dotDisplayName.strDisplayName))
			{
				// Dots become underscores, and advertising names get a four-digit page suffix.
				// Example: Ad.x on page 7 at resolution 600 for Cyan gives Ad_x_p0007_600_Cyan.
				string strDisplayName = dotDisplayName.strDisplayName.Replace('.', '_');
				if (dotDisplayName.nDisplayNameType == DisplayNameType.Advertising)
				{
					strDisplayName = string.Format("{0}_p{1:D4}", strDisplayName, dotDisplayName.nPageNo);
				}
				Source.PageNum = dotDisplayName.nPageNo.ToString();
				newName = string.Format("{0}_{1}_{2}", strDisplayName, Source.Resolution, color);
			}
			else
			{
				// With no display name, the file name goes through RemoveNodeID and RemoveExt, and
				// Source.PageNum keeps its earlier value.
				newName = Path.GetFileName(pathName).RemoveNodeID().RemoveExt();
			}
			
			return newName;
		}

		private string BrainNewName(string pathName, string color)
		{
			string newName = string.Empty;
			IResourceService rsrvSvc = ExtPoint.Services.Find<IResourceService>();
			DotDisplayName dotDisplayName = rsrvSvc.GetDotDisplayName(pathName, color);
			if (!string.IsNullOrEmpty(dotDisplayName.strDisplayName))
			{
				string strDisplayName = dotDisplayName.strDisplayName;
				if (dotDisplayName.nDisplayNameType == DisplayNameType.Advertising)
				{
					//去除文件名最后一个点"."号以后部分，只保留广告名
					strDisplayName = strDisplayName.Substring(0, strDisplayName.LastIndexOf('.'));
					strDisplayName = strDisplayName.Replace('.', '_');
				}
				else
				{
					strDisplayName = strDisplayName.RemoveNodeID();
				}
				Source.PageNum = dotDisplayName.nPageNo.ToString();
				newName = strDisplayName;
			}
			else
			{
				// This fallback also applies RemovePageNumber, and Source.PageNum is left
				// unchanged.
				newName = Path.GetFileName(pathName).RemoveNodeID().RemoveExt().RemovePageNumber();
			}
			return newName;
		}
		#endregion 日灰输出文件重命名函数
	}
}
