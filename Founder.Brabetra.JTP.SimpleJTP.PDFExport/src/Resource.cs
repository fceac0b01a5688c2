/*
 * Gives typed, read-only access to the assembly's localized strings. Each property looks up its
 * key through a ResourceManager created on first use. The lookup uses Culture when that is set,
 * and the current thread's UI culture otherwise.
 */
namespace Founder.Brabetra.JTP.SimpleJTP.PDFExport {
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        /// <summary>
        /// Created on the first read of ResourceManager and reused after that. There is no lock, so
        /// concurrent first reads may each build one, and the last assignment is kept.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null unless Culture is set, and a null culture makes GetString use the current thread's
        /// UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }

        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resource's name; when it does not,
                    // lookups throw MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Founder.Brabetra.JTP.SimpleJTP.PDFExport.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   使用此强类型资源类，为所有资源查找
        ///   重写当前线程的 CurrentUICulture 属性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                // The field is static, so setting Culture changes every later lookup made through
                // any of the properties below.
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   查找 导出PDF文件失败 的本地化字符串。
        /// </summary>
        internal static string Export_Err {
            get {
                // The key is looked up on every read, and GetString returns null if the key is
                // missing from the chosen culture and all of its fallbacks.
                return ResourceManager.GetString("Export_Err", resourceCulture);
            }
        }

        /// <summary>
        ///   查找 导出PDF文件成功 的本地化字符串。
        /// </summary>
        internal static string Export_Succ {
            get {
                return ResourceManager.GetString("Export_Succ", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 作为工单 (%1) 输入。 的本地化字符串。
        /// </summary>
        internal static string IDS_COPY_TO {
            get {
                return ResourceManager.GetString("IDS_COPY_TO", resourceCulture);
            }
        }

        /// <summary>
        ///   查找错误提示的本地化字符串。
        /// </summary>
        internal static string IDS_ERROR {
            get {
                return ResourceManager.GetString("IDS_ERROR", resourceCulture);
            }
        }

        /// <summary>
        ///   查找 创建失败 的本地化字符串。
        /// </summary>
        internal static string IDS_FAIL {
            get {
                return ResourceManager.GetString("IDS_FAIL", resourceCulture);
            }
        }

        /// <summary>
        ///   查找 处理模块配置错误, 目标文件夹为空 的本地化字符串。
        /// </summary>
        internal static string IDS_NOPATH {
            get {
                return ResourceManager.GetString("IDS_NOPATH", resourceCulture);
            }
        }

        /// <summary>
        ///   查找 创建成功 的本地化字符串。
        /// </summary>
        internal static string IDS_SUCCESS {
            get {
                return ResourceManager.GetString("IDS_SUCCESS", resourceCulture);
            }
        }

        /// <summary>
        ///   查找 处理错误:参数配置不正确 的本地化字符串。
        /// </summary>
        internal static string Param_Error {
            get {
                return ResourceManager.GetString("Param_Error", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 导出PDF。 的本地化字符串。
        /// </summary>
        internal static string ProcessorName {
            get {
                return ResourceManager.GetString("ProcessorName", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 在 %1 上运行。 的本地化字符串。
        /// </summary>
        internal static string Running_On {
            get {
                return ResourceManager.GetString("Running_On", resourceCulture);
            }
        }
    }
}
