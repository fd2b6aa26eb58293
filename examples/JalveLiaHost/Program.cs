using System;
using CyneRex.JalveLia.Api;
using Global.Config;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Owin.Hosting;

namespace JalveLiaHost
{
	/// <summary>
	/// The hosting program's part: fills the services through AddJalveLiaApi, starts WebApiStartup on OWIN
	/// and runs until Enter or end of input.
	/// </summary>
	internal static class Program
	{
		private static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: JalveLiaHost.exe <url>, for example http://localhost:9000/");
				return 2;
			}

			var service = new InMemoryJalveLiaService();
			var provider = new ServiceCollection().AddJalveLiaApi(p => service).BuildServiceProvider();
			using (WebApp.Start(args[0], app => new WebApiStartup(provider).Configuration(app)))
			{
				Console.WriteLine(BuildInfo.Manufacturer + " " + BuildInfo.ProductVariant + " " + BuildInfo.ProductVersion);
				Console.WriteLine("JalveLia API listening on " + args[0] + "; press Enter to stop.");
				Console.ReadLine();
			}
			return 0;
		}
	}
}
