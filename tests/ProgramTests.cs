using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Updater.Tests
{
    public class ProgramTests
    {
        static readonly String Bin = AppDomain.CurrentDomain.BaseDirectory;
        static readonly String Served = Path.GetFullPath(Path.Combine(Bin, "../../../../stubs/updates"));

        static String NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        }

        // Serves stubs/updates, less the missing file, and runs Updater.exe in folder as the README starts it.
        static String Run(String folder, String missing)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            String url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            HttpListener server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext ctx = server.GetContext();
                        String name = ctx.Request.Url.AbsolutePath.TrimStart('/');
                        String file = Path.Combine(Served, name);
                        if (name != missing && File.Exists(file))
                        {
                            byte[] body = File.ReadAllBytes(file);
                            ctx.Response.OutputStream.Write(body, 0, body.Length);
                        }
                        else
                        {
                            ctx.Response.StatusCode = 404;
                        }
                        ctx.Response.Close();
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "Updater.exe") + "\" " + url);
            info.WorkingDirectory = folder;
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process updater = Process.Start(info))
            {
                updater.StandardInput.Write("\n\n\n\n");
                updater.StandardInput.Close();
                String output = updater.StandardOutput.ReadToEnd();
                updater.WaitForExit();
                server.Stop();
                return output;
            }
        }

        [Fact]
        public void ClosesTheAppAndReplacesEveryDll()
        {
            String folder = NewFolder();
            String app = Path.Combine(NewFolder(), "BingoEXV.Win");
            File.Copy("/bin/sleep", app);
            File.WriteAllText(Path.Combine(folder, "Main.Module.dll"), "old");
            ProcessStartInfo info = new ProcessStartInfo(app, "60");
            info.UseShellExecute = false;
            using (Process standIn = Process.Start(info))
            {
                Thread.Sleep(500);
                Run(folder, null);
                Assert.True(standIn.WaitForExit(5000));
            }
            foreach (String file in Directory.GetFiles(Served))
            {
                Assert.Equal(File.ReadAllText(file), File.ReadAllText(Path.Combine(folder, Path.GetFileName(file))));
            }
        }

        [Fact]
        public void MissingDllPrintsTheErrorAndGoesOn()
        {
            String folder = NewFolder();
            File.WriteAllText(Path.Combine(folder, "BingoEXV.Web.dll"), "old");
            String output = Run(folder, "BingoEXV.Web.dll");
            Assert.Contains("Phat sinh loi", output);
            Assert.False(File.Exists(Path.Combine(folder, "BingoEXV.Web.dll")));
            Assert.True(File.Exists(Path.Combine(folder, "Main.Module.dll")));
        }
    }
}
