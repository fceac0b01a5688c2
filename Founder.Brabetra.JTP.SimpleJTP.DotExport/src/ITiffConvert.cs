/*
 * COM interface, based on IUnknown, for reporting a conversion with width, height and a flag.
 */
namespace Founder.Brabetra.JTP.SimpleJTP.DotExport
{
	using System;
	using System.Runtime.InteropServices;

	using Founder.Workflow.Document;
	using Founder.Brabetra.JTP.SimpleJTP.DotExport.JDF;

	[Guid("742401CF-944A-4e32-96E6-B222FA7046F2"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	interface ITiffConvert
	{
		/// <summary>
		/// PreserveSig hands back the raw int result instead of turning failure codes into
		/// exceptions.
		/// </summary>
		[PreserveSig]
		int ReportConvert(float fParamW,float fParamH,bool bH);
	}
}
