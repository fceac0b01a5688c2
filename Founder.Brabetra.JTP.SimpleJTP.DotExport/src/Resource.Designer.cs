namespace Founder.Brabetra.JTP.SimpleJTP.DotExport
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Resource
	{
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resource()
		{
		}
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Founder.Brabetra.JTP.SimpleJTP.DotExport.Resource", typeof(Resource).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}
		
		internal static string COMPLETE_DOT
		{
			get
			{
				return ResourceManager.GetString("COMPLETE_DOT", resourceCulture);
			}
		}
		
		internal static string COMPLETE_INKFILE
		{
			get
			{
				return ResourceManager.GetString("COMPLETE_INKFILE", resourceCulture);
			}
		}
		
		internal static string COPYFILE_FAIL
		{
			get
			{
				return ResourceManager.GetString("COPYFILE_FAIL", resourceCulture);
			}
		}
		
		internal static string COPYFILE_SUC
		{
			get
			{
				return ResourceManager.GetString("COPYFILE_SUC", resourceCulture);
			}
		}
		
		internal static string DES_FILE
		{
			get
			{
				return ResourceManager.GetString("DES_FILE", resourceCulture);
			}
		}
		
		internal static string FAIL_INKFILE
		{
			get
			{
				return ResourceManager.GetString("FAIL_INKFILE", resourceCulture);
			}
		}
		
		internal static string IDS_FAIL
		{
			get
			{
				return ResourceManager.GetString("IDS_FAIL", resourceCulture);
			}
		}
		
		internal static string MERGE_ERROR
		{
			get
			{
				return ResourceManager.GetString("MERGE_ERROR", resourceCulture);
			}
		}
		
		internal static string NOEXIST_FILE
		{
			get
			{
				return ResourceManager.GetString("NOEXIST_FILE", resourceCulture);
			}
		}
		
		internal static string NOEXIST_INKFILE
		{
			get
			{
				return ResourceManager.GetString("NOEXIST_INKFILE", resourceCulture);
			}
		}
		
		internal static string NOGEN_INKFILE
		{
			get
			{
				return ResourceManager.GetString("NOGEN_INKFILE", resourceCulture);
			}
		}
		
		internal static string OverSize
		{
			get
			{
				return ResourceManager.GetString("OverSize", resourceCulture);
			}
		}
		
		internal static string Param_Error
		{
			get
			{
				return ResourceManager.GetString("Param_Error", resourceCulture);
			}
		}
		
		internal static string ProcessorName
		{
			get
			{
				return ResourceManager.GetString("ProcessorName", resourceCulture);
			}
		}
		
		internal static string Running_On
		{
			get
			{
				return ResourceManager.GetString("Running_On", resourceCulture);
			}
		}
		
		internal static string SRCFILE_FAIL
		{
			get
			{
				return ResourceManager.GetString("SRCFILE_FAIL", resourceCulture);
			}
		}
		
		internal static string SRCFILE_SUC
		{
			get
			{
				return ResourceManager.GetString("SRCFILE_SUC", resourceCulture);
			}
		}
		
		internal static string TIFF_FAIL
		{
			get
			{
				return ResourceManager.GetString("TIFF_FAIL", resourceCulture);
			}
		}
	}
}
