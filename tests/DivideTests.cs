/*
 * Checks how the in_Dot run list is divided into pages. Separations that share a JobNo become one
 * page, holding its colors in ticket order, and each page's name parts, resolution and page number
 * are read from the file name.
 */
using System.IO;
using System.Linq;
using Founder.Brabetra.JTP.SimpleJTP.DotExport.JDF;
using Founder.Workflow.Document;
using Founder.Workflow.Process;
using Xunit;

public class DivideTests
{
	[Fact]
	public void InDotRunListIsDividedIntoPagesByJobNo()
	{
		string dir = Job.NewDir();
		string ticket = Job.Ticket(dir, "<RunList ID=\"in_Dot\">"
			+ "<LayoutElement><FileSpec FileName=\"/d/N1_Story_p0003_600_Cyan.tif\" SeparationName=\"Cyan\" JobNo=\"1\" Width=\"64\" Height=\"48\"/></LayoutElement>"
			+ "<LayoutElement><FileSpec FileName=\"/d/N1_Story_p0003_600_Black.tif\" SeparationName=\"Black\" JobNo=\"1\" Width=\"64\" Height=\"48\"/></LayoutElement>"
			+ "<LayoutElement><FileSpec FileName=\"/d/N1_Ad_1200_Cyan.tif\" SeparationName=\"Cyan\" JobNo=\"0\" Width=\"64\" Height=\"48\"/></LayoutElement>"
			+ "</RunList>");

		var docs = new PIDividedTiffPage.JDF2TiffPageList().Divide(null, new OperItem(new JdfOper(ticket))).ToArray();

		var pages = docs.Select(o => (TiffExport)((ProductItem)o).Data).ToArray();
		Assert.Equal(2, pages.Length);
		Assert.Equal(new[] { "Cyan" }, pages[0].Colors);
		// The JobNo 0 page comes first even though the ticket lists it last. N1_Ad_1200_Cyan has
		// no "p" page part, so it gives FileName "Ad", Resolution "1200" and PageNum "0". Width
		// and height come from the FileSpec attributes.
		Assert.Equal(new object[] { "Ad", "1200", "0", 64, 48 }, new object[] { pages[0].FileName, pages[0].Resolution, pages[0].PageNum, pages[0].TiffWidth, pages[0].TiffHeight });
		Assert.Equal(new[] { "Cyan", "Black" }, pages[1].Colors);
		Assert.Equal("/d/N1_Story_p0003_600_Black.tif", pages[1]["Black"].PathName);
		// For N1_Story_p0003_600_Black.tif, SourceFile drops only the color, FileName also drops
		// "N1_" and the resolution, and "p0003" yields PageNum "3".
		Assert.Equal(new object[] { "N1_Story_p0003_600", "Story_p0003", "600", "3" }, new object[] { pages[1].SourceFile, pages[1].FileName, pages[1].Resolution, pages[1].PageNum });
	}
}
