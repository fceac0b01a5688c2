// The host's part, and no more: creates a processor by its type name, registers the host's
// services, starts it, runs one job ticket through it, prints what the job reports and stops it.
//   mono RunJtp.exe DotExport|PDFExport <ticket.jdf>
using System;
using DotExport.Interop;
using Founder.Brabetra;
using Founder.Brabetra.JTP.SimpleJTP;
using Founder.Brabetra.JTP.SimpleJTP.JDF;
using Founder.Brabetra.JTP.SimpleJTP.JM;
using Founder.Workflow.Document;
using Founder.Workflow.JobTicket;

public static class Program
{
	/// <summary>0 when the job succeeded, 1 when it failed, 2 for a wrong command line.</summary>
	public static int Main(string[] args)
	{
		if (args.Length != 2 || (args[0] != "DotExport" && args[0] != "PDFExport"))
		{
			Console.Error.WriteLine("usage: mono RunJtp.exe DotExport|PDFExport <ticket.jdf>");
			return 2;
		}
		// As an installation would, without setting its values.
		Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Founder\Brabetra").Close();
		ExtPoint.Services[typeof(IResourceService)] = new ResourceService();
		ExtPoint.Services[typeof(IDotFileHandler)] = new DotFileHandler();

		string name = "Founder.Brabetra.JTP.SimpleJTP." + args[0];
		var jtp = (SimpleJTP)Activator.CreateInstance(Type.GetType(name + "." + args[0] + "JTP, " + name, true), true);
		jtp.Start();
		jtp.Slave.Signal.Connect<MessageArgs>((o, a) => Console.WriteLine("{0}: {1}", a.Type, a.Text));
		jtp.Slave.Signal.Connect<Product121Args>((o, a) => Console.WriteLine("PRODUCT: {0}", ((PdlFile)a.Product).PathName));
		int result = jtp.Run(new JdfOper(args[1]));
		jtp.Stop();
		Console.WriteLine("RESULT: {0}", result);
		return result == 0 ? 0 : 1;
	}
}
