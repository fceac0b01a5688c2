/*
 * Exports each colour plate of a job's dot files as TIFF files into one or more output
 * directories. Process first runs Load to get the shared "DotProcess" COM object that later steps
 * need, then calls ExportDotFile. ExportDotFile works out the target directories and can clear old
 * output first. For each colour it checks the page size, then has ProcessDotFile build a converted
 * file with a GUID name next to the source. That file is copied to every target under the
 * destination name and then deleted. Failures are reported through ReportMsg and give a result of
 * 1, but processing goes on to the remaining plates.
 */
using System;
using System.Linq;
using Founder.Workflow.Document;
using Founder.Workflow;
using Founder.Workflow.JobTicket;
using PageDot.Interop;
using DotExport.Interop;
using System.Globalization;
using System.IO;
using Founder.Brabetra.JTP.SimpleJTP.DotExport.JDF;
using Founder.Brabetra.JTP;
using Founder.Workflow.DigiPress.JDF;
using Founder.Collections;
using Founder.Interop;

namespace Founder.Brabetra.JTP.SimpleJTP.DotExport
{
    public partial class DotProc : SimpleProc
    {
        /// <summary>
        /// Cast from item.param and parsed in the constructor, so directories, colours, resolution,
        /// compression and flags are ready before Process runs.
        /// </summary>
        private TiffExportParam param;
        /// <summary>
        /// Set by Load; ProcessDotFile uses it for page counts, merging and previews, so Load must
        /// run before ExportDotFile.
        /// </summary>
        private Founder.OldDotExport.IDotProcess dotproc;

        /// <summary>
        /// item.param must hold a TiffExportParam, or the cast throws before anything is parsed.
        /// </summary>
        public DotProc(SimpleHost hold, ref SimpleProcItem item)
            :base(hold, ref item)
        {
            param = (TiffExportParam)item.param;
            param.ParseParam();
        }

        /// <summary>
        /// Returns 0 when every plate succeeded and 1 when any plate failed; an exception that
        /// escapes is reported with its full text.
        /// </summary>
        public int Process()
        {
            int ret = 0;
            try
            {
                Load();
                ret = ExportDotFile();
            }
            catch (Exception e)
            {
                ReportMsg(e.ToString(), MessageType.ERROR);
                return 1;
            }
            return ret;
        }

        private int ExportDotFile()
        {
            int ret = 0;
            // With no configured list, the host's job bitmap path is the only target; otherwise
            // the list is split on '|', so "D:\a|E:\b" with SubDirectoryEnable and job "J1" gives
            // D:\a\J1 and E:\b\J1.
            string[] TiffDir =
                string.IsNullOrEmpty(param.TiffExportDirList) ?
                new string[] { CLRHost.HostSvc<string>("JobBmpPath", param.JtpID, param.JobName) } :
                param.TiffExportDirList.Split('|').Select(dir =>
                {
                    if (param.SubDirectoryEnable) return System.IO.Path.Combine(dir, param.JobName);
                    return dir;
                }).ToArray();
            if (param.ClearDir)
            {
                // The job-name folder is appended here unless SubDirectoryEnable has appended it
                // already. Only the part with DividedIndex 0 deletes old output, so later parts of
                // the same job do not wipe files written by earlier ones.
                TiffDir = TiffDir.Select(dir =>
                {
                    if (!param.SubDirectoryEnable || string.IsNullOrEmpty(param.TiffExportDirList))
                        dir = System.IO.Path.Combine(dir, param.JobName);
                    if (param.DividedIndex == 0)
                    {
                        if (Directory.Exists(dir))
                        {
                            Directory.Delete(dir, true);
                        }
                    }
                    return dir;
                }).ToArray();
            }
            
            // BrainNew previews go into a "Preview" folder inside each target directory.
            var SubDir4TiffDir = TiffDir.Select(dir =>
            {
                return System.IO.Path.Combine(dir, "Preview");
            }).ToArray();
            // Each colour is handled on its own: a failure sets ret to 1 and the loop moves to the
            // next colour.
            foreach (var color in param.Source.Colors)
            {
                var SrcDotFile = param.Source[color].PathName;
                if (!File.Exists(SrcDotFile))
                {
                    ReportMsg(string.Format(Resource.NOEXIST_FILE, SrcDotFile), MessageType.ERROR);
                    ret = 1;
                    continue;
                }
                // A colour that exists in the source but not in the destination is skipped, but
                // only after the existence check above.
                if (!param.Destination.HasColor(color)) continue;
                var DstTiffFile = Extension.ValidFileName(param.Destination[color].PathName);

                // ExportEMP copies the source file as it is, with no size check, conversion or
                // preview.
                if (param.ExportEMP)
                {
                    if (CopyFile2MultiPath(TiffDir, SrcDotFile, DstTiffFile, param.OverrideName) == 1)
                    {
                        ret = 1;
                    }
                    continue;
                }

                // The resolution is parsed with the invariant culture, and each pixel size is
                // divided by it; for example, a width of 12000 at resolution 1200 passes 10.
                float reso;
                float.TryParse(param.Source.Resolution, NumberStyles.Any, CultureInfo.InvariantCulture, out reso);
                // Any nonzero result from ReportConvert rejects the plate as oversize before any
                // conversion work is done.
                var overSizeRet = param.AsOper.ReportConvert(param.Source.TiffWidth / reso, param.Source.TiffHeight / reso, param.HighResTiff);
                if (overSizeRet != 0)
                {
                    ReportMsg(string.Format(Resource.OverSize, SrcDotFile), Workflow.JobTicket.MessageType.ERROR);
                    ret = 1;
                    continue;
                }
                string DstDotFile;
                string Preview4BrainNew;
                // DstDotFile is only filled when this returns 0, and it is removed at the end of
                // the iteration.
                if (ProcessDotFile(SrcDotFile, out DstDotFile, out Preview4BrainNew) == 1)
                {
                    ret = 1;
                }
                // Only this plate's own result decides its copy: a plate that failed earlier does
                // not hold back the output of later ones.
                else
                {
                    if (CopyFile2MultiPath(TiffDir, DstDotFile, DstTiffFile, param.OverrideName) == 1)
                    {
                        ret = 1;
                    }
                }
                if (param.BrainNew)
                {
                    // The preview keeps the plate's destination name but goes to the Preview
                    // subfolders; the temporary preview file is deleted afterwards.
                    if (CopyFile2MultiPath(SubDir4TiffDir, Preview4BrainNew, DstTiffFile, param.OverrideName) == 1)
                    {
                        ret = 1;
                    }
                    if (!string.IsNullOrEmpty(Preview4BrainNew))
                        File.Delete(Preview4BrainNew);
                }
                File.Delete(DstDotFile);
            }
            return ret;
        }

        /// <summary>
        /// Returns 0 on success and 1 on failure after reporting. A PepException's own message is
        /// reported, while any other exception gets the generic SRCFILE_FAIL text with the source
        /// path.
        /// </summary>
        private int ProcessDotFile(string SrcDotFile,out string DstDotFile,out string Preview4BrainNew)
        {
            int ret = 0;
            DstDotFile = Path.Combine(Path.GetDirectoryName(SrcDotFile), Guid.NewGuid().ToString());
            Preview4BrainNew = string.Empty;
            try
            {
                
                // Case-insensitive, so ".EMP" and ".emp" both take the EMP path.
                if (string.Compare(".emp", Path.GetExtension(SrcDotFile), true) == 0)
                {
                    var DotHandler = ExtPoint.Services.Find<IDotFileHandler>();
                    using (var open = DotHandler.OpenDot(SrcDotFile))
                    {
                        // A PEPFile result of 1 aborts this file with the TIFF_FAIL message.
                        if (open.Instance.PEPFile() == 1)
                            throw new PepException(Resource.TIFF_FAIL);
                        var DotInfo = open.Instance.DotInfo();
                        var ImgUtil = open.Host.HostCOM<Founder.RIP.Local.ImageUtilsClass>();
                        object TiffImg = ImgUtil.CreateTIF(DstDotFile, (Founder.RIP.Local.CompressMode)param.Compress);
                        // Low-resolution output is scaled by LowResTiffVal / source resolution on
                        // both axes; for example, a 2400 source with a 600 target gives 0.25.
                        if (!param.HighResTiff)
                        {
                            float reso;
                            float.TryParse(param.Source.Resolution, NumberStyles.Any, CultureInfo.InvariantCulture, out reso);
                            if (reso > param.LowResTiffVal)
                            {
                                TiffImg = ImgUtil.Scale1b(param.LowResTiffVal / reso, param.LowResTiffVal / reso, 0, TiffImg);
                            }
                        }
                        open.Instance.RectOut(TiffImg, 0, 0, (int)DotInfo.Width, (int)DotInfo.Height);
                    }
                }
                else
                {
                    var DotHandler = ExtPoint.Services.Find<IDotFileHandler>();
                    bool copy = false;
                    // The body runs once: it breaks either to do a plain copy or after conversion.
                    while (true)
                    {
                        using (var open = DotHandler.OpenDot(SrcDotFile))
                        {
                            var DotInfo = open.Instance.DotInfo2();
                            // When the source compression already matches the requested one, the
                            // file is copied byte for byte instead of being re-encoded.
                            if ((long)DotInfo.CompressMode == param.Compress)
                            {
                                copy = true;
                                break;
                            }
                            var ImgUtil = open.Host.HostCOM<Founder.RIP.Local.ImageUtilsClass>();
                            object TiffImg = ImgUtil.CreateTIF(DstDotFile, (Founder.RIP.Local.CompressMode)param.Compress);
                            open.Instance.RectOut(TiffImg, 0, 0, (int)DotInfo.Width, (int)DotInfo.Height);
                        }
                        // RectOut writes the first page, and sources with more than one page are
                        // then passed to MergeTwoTiff with their page count.
                        int total = 0;
                        dotproc.GetTotalPage(SrcDotFile, ref total);
                        if (total > 1)
                            dotproc.MergeTwoTiff(DstDotFile, 1, SrcDotFile, total);
                        break;
                    }
                    if (copy)
                    {
                        File.Copy(SrcDotFile, DstDotFile, true);
                    }
                }
                // The preview is built from the converted file at BmpDPI into a second file with a
                // GUID name.
                if (param.BrainNew)
                {
                    Preview4BrainNew = Path.Combine(Path.GetDirectoryName(SrcDotFile), Guid.NewGuid().ToString());
                    dotproc.GenPreview4BrainNew(DstDotFile, Preview4BrainNew, param.BmpDPI);
                }
                ReportMsg(string.Format(Resource.SRCFILE_SUC, SrcDotFile), Workflow.JobTicket.MessageType.INFO);
            }
            catch (PepException e)
            {
                ReportMsg(e.Message, Workflow.JobTicket.MessageType.ERROR);
                ret = 1;
            }
            catch (Exception)
            {
                ReportMsg(string.Format(Resource.SRCFILE_FAIL, SrcDotFile), Workflow.JobTicket.MessageType.ERROR);
                ret = 1;
            }
            return ret;
        }

        /// <summary>
        /// Reuses a "DotProcess" COM object that COMHost already holds, or else creates one through
        /// HostCOM under that name; it always returns true.
        /// </summary>
        private bool Load()
        {
            if (COMHost.Exist("DotProcess") != 0U)
                dotproc = COMHost.Find("DotProcess") as Founder.OldDotExport.IDotProcess;
            else
                dotproc = COMHost.HostCOM<Founder.OldDotExport.DotProcessClass>("DotProcess");
            return true;
        }
    }
}
