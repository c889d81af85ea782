// Stand-in for the Eden/Eve gateway's console: options, then typed commands from stdin (set, reload, values, quit).
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace EdenGateway
{
	public static class Program
	{
		const string Usage =
			"usage: EdenGateway.exe [--port N] [--project DIR] [--json FILE] [--images DIR] [--user U] [--password P]\n" +
			"                       [--camera-port N] [--data DIR] [--serial S] [--chunk N]\n" +
			"  defaults: port 18000, project = the sample folder beside the sources, json = PROJECT/project.json,\n" +
			"            images = PROJECT, user admin, password admin, camera-port 18080, data = $TMPDIR/EdenGateway, serial EVE0001,\n" +
			"            chunk 4096 (bytes per QueryFileData answer, 1..65536)\n" +
			"stdin commands:\n" +
			"  set UID TYPE VALUE   TYPE: bool char uchar short ushort int uint long ulong float double string binary(hex)\n" +
			"  reload               rebuild the DB from the project files and push CmdSystemReload\n" +
			"  values               print the stored values\n" +
			"  quit";

		public static int Main(string[] args)
		{
			int iPort = 18000, iCameraPort = 18080, iChunk = 4096;
			string strProject = null, strJson = null, strImages = null, strUser = "admin", strPassword = "admin", strSerial = "EVE0001";
			string strData = Path.Combine(Path.GetTempPath(), "EdenGateway");
			try
			{
				for(int i = 0; i < args.Length; i++)
				{
					string a = args[i];
					if(a == "-h" || a == "--help") { Console.WriteLine(Usage); return 0; }
					if(i + 1 >= args.Length) throw new ArgumentException("missing value for " + a);
					string v = args[++i];
					switch(a)
					{
					case "--port": iPort = int.Parse(v, CultureInfo.InvariantCulture); break;
					case "--project": strProject = v; break;
					case "--json": strJson = v; break;
					case "--images": strImages = v; break;
					case "--user": strUser = v; break;
					case "--password": strPassword = v; break;
					case "--camera-port": iCameraPort = int.Parse(v, CultureInfo.InvariantCulture); break;
					case "--data": strData = v; break;
					case "--serial": strSerial = v; break;
					case "--chunk": iChunk = int.Parse(v, CultureInfo.InvariantCulture); break;
					default: throw new ArgumentException("unknown option " + a);
					}
				}
			}
			catch(Exception e)
			{
				Console.Error.WriteLine(e.Message);
				Console.Error.WriteLine(Usage);
				return 2;
			}
			strProject = strProject ?? default_project();
			strJson = strJson ?? Path.Combine(strProject, "project.json");
			strImages = strImages ?? strProject;

			var gw = new Gateway(strJson, strImages, strData, strUser, strPassword) { serial = strSerial, chunkSize = iChunk };
			try { gw.Start(iPort, iCameraPort); }
			catch(Exception e)
			{
				Console.Error.WriteLine("cannot start: " + e.Message);
				gw.Stop();
				return 1;
			}
			Console.WriteLine("[gw] ready: port " + gw.port + ", camera " + gw.camera.mjpegUrl + " ; commands: set UID TYPE VALUE | reload | values | quit");
			string strLine;
			while((strLine = Console.ReadLine()) != null)
			{
				string[] parts = strLine.Trim().Split(new[] { ' ', '\t' }, 4, StringSplitOptions.RemoveEmptyEntries);
				if(parts.Length == 0) continue;
				try
				{
					switch(parts[0].ToLowerInvariant())
					{
					case "set":
						if(parts.Length < 3) throw new ArgumentException("set UID TYPE VALUE");
						gw.Set(uint.Parse(parts[1], CultureInfo.InvariantCulture), parts[2], parts.Length > 3 ? parts[3] : string.Empty);
						break;
					case "reload": gw.Reload(); break;
					case "values":
						foreach(var kv in gw.GetValues().OrderBy(k => k.Key))
							Console.WriteLine(string.Format("[gw] value {0} {1} {2}", kv.Key, kv.Value.type, kv.Value.text));
						break;
					case "quit": case "exit":
						gw.Stop();
						Console.WriteLine("[gw] stopped");
						return 0;
					default: Console.WriteLine("[gw] unknown command: " + strLine + " (set UID TYPE VALUE | reload | values | quit)"); break;
					}
				}
				catch(Exception e) { Console.WriteLine("[gw] error: " + e.Message); }
			}
			Console.WriteLine("[gw] stdin closed: serving until killed");
			System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
			return 0;
		}

		// The sample project: stubs/EdenGateway/project, found from the exe (bin/<cfg>/net48) or the working folder.
		private static string default_project()
		{
			string strExe = AppDomain.CurrentDomain.BaseDirectory;
			foreach(var p in new[] { Path.Combine(strExe, "project"), Path.Combine(strExe, "..", "..", "..", "project"), Path.Combine("stubs", "EdenGateway", "project"), "project" })
				if(File.Exists(Path.Combine(p, "project.json"))) return Path.GetFullPath(p);
			return Path.Combine(strExe, "project");
		}
	}
}
