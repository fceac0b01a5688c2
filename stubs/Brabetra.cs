// Stand-in for the workflow host's SDK (Founder.Brabetra, Founder.Brabetra.JTP, Founder.Collections):
// the host's services and the name and JDF helpers that the processors call. Not the maker's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Founder.Brabetra.JTP;
using Founder.Workflow;
using Founder.Workflow.Process;

namespace Founder.Collections
{
	public static class ServiceHubExtension
	{
		/// <summary>The value held under T, or T's default when there is none.</summary>
		public static T Find<T>(this IDictionary<Type, object> hub)
		{
			object found;
			return hub.TryGetValue(typeof(T), out found) ? (T)found : default(T);
		}
	}
}

namespace Founder.Brabetra
{
	/// <summary>The host's extension points; the host registers its services here.</summary>
	public static class ExtPoint
	{
		public static readonly ContextDict Services = new ContextDict();
	}

	public enum DisplayNameType
	{
		Page,
		Advertising
	}

	public struct DotDisplayName
	{
		public string strDisplayName;
		public DisplayNameType nDisplayNameType;
		public int nPageNo;
	}

	public struct PageResInfo
	{
		public string strOriginName;
		public int nPageNo;
		public bool MultiPage;
	}

	/// <summary>What the host knows of the resources (pages, advertisements) behind a job's files.</summary>
	public interface IResourceService
	{
		DotDisplayName GetDotDisplayName(string pathName, string color);
		void GetOriginName(string pathName, ref PageResInfo info);
	}

	/// <summary>
	/// The stand-in host's resource service. It has no resource records, so it answers from the
	/// file's own name, "NodeID_Name_pNNNN.ext": no display name, the page number, and the original
	/// name "Name.ext" (a file without a page number stands for many pages).
	/// </summary>
	public class ResourceService : IResourceService
	{
		public DotDisplayName GetDotDisplayName(string pathName, string color)
		{
			return new DotDisplayName { nPageNo = int.Parse(SimplizedFileName.GetPageNum(pathName)) };
		}

		public void GetOriginName(string pathName, ref PageResInfo info)
		{
			info.nPageNo = int.Parse(SimplizedFileName.GetPageNum(pathName));
			info.MultiPage = info.nPageNo == 0;
			info.strOriginName = Path.GetFileName(pathName).RemoveNodeID().RemovePageNumber();
		}
	}

	public static class NameConst
	{
		/// <summary>The separation of the proof line (colour bar) plate.</summary>
		public const string ProofLineColor = "ProofLine";
	}

	public static class SimplizedFileName
	{
		/// <summary>The page number of a name with "_pNNNN", without its zeros ("_p0003" gives "3"); "0" when there is none.</summary>
		public static string GetPageNum(string pathName)
		{
			Match m = Regex.Match(Path.GetFileName(pathName), @"_p(\d{4})(?=[_.]|$)");
			return m.Success ? int.Parse(m.Groups[1].Value).ToString() : "0";
		}
	}

	/// <summary>Attributes of JDF elements as values; an attribute that is missing or not of the type gives the default.</summary>
	public static class JDFExtension
	{
		public static int JDFInt(this XmlElement e, string name, int def = 0)
		{
			int value;
			return int.TryParse(e.GetAttribute(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : def;
		}

		public static bool JDFBool(this XmlElement e, string name, bool def = false)
		{
			bool value;
			return bool.TryParse(e.GetAttribute(name), out value) ? value : def;
		}

		public static float JDFFloat(this XmlElement e, string name, float def = 0)
		{
			float value;
			return float.TryParse(e.GetAttribute(name), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : def;
		}
	}
}

namespace Founder.Brabetra.JTP
{
	/// <summary>Name helpers for the files of a job, named "NodeID_Name_pNNNN_..." by the host.</summary>
	public static class Extension
	{
		static readonly string[] Cmyk = { "Cyan", "Magenta", "Yellow", "Black" };

		/// <summary>The name with every character that a Windows file name may not hold made '_'.</summary>
		public static string ValidFileName(this string name)
		{
			return Regex.Replace(name, "[\\\\/:*?\"<>|\\x00-\\x1f]", "_");
		}

		/// <summary>The name without the node ID, the text before the first '_'.</summary>
		public static string RemoveNodeID(this string name)
		{
			return name.Substring(name.IndexOf('_') + 1);
		}

		/// <summary>The name without its extension, from the last '.'.</summary>
		public static string RemoveExt(this string name)
		{
			int dot = name.LastIndexOf('.');
			return dot < 0 ? name : name.Remove(dot);
		}

		/// <summary>The name without its page number "_pNNNN".</summary>
		public static string RemovePageNumber(this string name)
		{
			return Regex.Replace(name, @"_p\d{4}(?=[_.]|$)", string.Empty);
		}

		public static bool IsCMYK(this string color)
		{
			return Cmyk.Contains(color);
		}

		/// <summary>CMYK or Gray.</summary>
		public static bool IsCMYKG(this string color)
		{
			return color.IsCMYK() || color == "Gray";
		}

		/// <summary>The stand-in host loads no resources, so there is nothing to unload.</summary>
		public static void UnloadResource(IProcessHost host)
		{
		}
	}
}
