namespace Founder.Brabetra.JTP.SimpleJTP.DotExport
{
    public class DotExportProc:ISimpleProc
    {
        #region **TIFF 导出处理器的实现**
        /// <summary>
        /// 	<para><c>Process</c> - 处理日灰数据文件 </para>
        /// </summary>
        /// <returns>
        /// 	<para>1	- 处理成功返回；</para>
        /// 	<para>-1	- 处理失败返回。</para>
        /// </returns>
        public int Process(SimpleHost hold, ref SimpleProcItem item)
        {
			// All work is done by DotProc. Its result, 1 or -1, is returned unchanged.
			DotProc p = new DotProc(hold, ref item);
            return p.Process();
        }
        #endregion
    }
}
