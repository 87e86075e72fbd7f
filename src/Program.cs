using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;

namespace Updater
{
    class Program
    {
        static void Main(string[] args)
        {
            Process[] appExProcesses =
                Process.GetProcessesByName("BingoEXV.Win");

            foreach (Process p in appExProcesses)
            {
                p.Kill();
            }
            Console.WriteLine(" /$$$$$$$  /$$                                     /$$$$$$$$ /$$   /$$ /$$    /$$\r\n| $$__  $$|__/                                    | $$_____/| $$  / $$| $$   | $$\r\n| $$  \\ $$ /$$ /$$$$$$$   /$$$$$$   /$$$$$$       | $$      |  $$/ $$/| $$   | $$\r\n| $$$$$$$ | $$| $$__  $$ /$$__  $$ /$$__  $$      | $$$$$    \\  $$$$/ |  $$ / $$/\r\n| $$__  $$| $$| $$  \\ $$| $$  \\ $$| $$  \\ $$      | $$__/     >$$  $$  \\  $$ $$/ \r\n| $$  \\ $$| $$| $$  | $$| $$  | $$| $$  | $$      | $$       /$$/\\  $$  \\  $$$/  \r\n| $$$$$$$/| $$| $$  | $$|  $$$$$$$|  $$$$$$/      | $$$$$$$$| $$  \\ $$   \\  $/   \r\n|_______/ |__/|__/  |__/ \\____  $$ \\______/       |________/|__/  |__/    \\_/    \r\n                         /$$  \\ $$                                               \r\n                        |  $$$$$$/                                               \r\n                         \\______/                                                ");
            Thread.Sleep(1000);
            String url = args.Length > 0 ? args[0] : "https://updates.example/bingoexvweb/master/";
            Console.WriteLine("Bat dau thuc hien tai file tu: " + url);
            Console.WriteLine("-------------------------------");
            // List các dll web và windows hiện tại
            String[] lstName = new String[]  {
                "BingoEXV.Module.Web.dll",
                "BingoEXV.Web.dll",
                "Main.Module.dll",
                "MELNERAUtilities.dll",
                };
            foreach (String mydll in lstName)
            {
                String currentPath = System.Environment.CurrentDirectory;
                String partPath = currentPath + String.Format("\\{0}", mydll);
                if (File.Exists(partPath))
                {
                    File.Delete(partPath);
                }
                String myUrl = url + mydll;
                try
                {
                    Console.WriteLine("Bat dau tai file " + mydll);
                    Uri uri = new Uri(myUrl);
                    WebClient web = new WebClient();
                    System.Net.ServicePointManager.Expect100Continue = true;
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                    web.Headers.Add("User-Agent", "Mozilla/5.0 (Windows NT 6.1; Win64; x64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/46.0.2490.33 Safari/537.36");
                    web.DownloadFile(uri, currentPath + String.Format("\\{0}", mydll));
                    Console.WriteLine("Hoan thanh tai file: " + mydll);
                    Console.WriteLine("-------------------------------");
                }catch(Exception ex)
                {
                    Console.WriteLine("Phat sinh loi: " + ex);
                    Console.WriteLine(ex);
                    Console.ReadKey();
                }
            }
        }
    }
}
