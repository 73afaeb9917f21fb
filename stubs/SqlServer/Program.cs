// SQL Server stand-in: a small server speaking SQL Server's wire protocol (TDS) on this machine, with
// each database kept as one SQLite file. It also answers the SQL Browser query (UDP 1434) for its
// instance, so that "MachineName\Instance" finds its port. It serves local clients only.
// Settings (environment): SQLSERVER_PORT (TCP port, 1433), SQLSERVER_DATA (folder of the database
// files, <temp>/sqlserver-<port>), SQLSERVER_INSTANCE (instance name, SQLEXPRESS).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    static class Program
    {
        public static int Port;
        public static string DataFolder, Instance;

        static string Setting(string name, string fallback) =>
            string.IsNullOrEmpty(Environment.GetEnvironmentVariable(name)) ? fallback : Environment.GetEnvironmentVariable(name);

        static void Main()
        {
            Port = int.Parse(Setting("SQLSERVER_PORT", "1433"));
            DataFolder = Path.GetFullPath(Setting("SQLSERVER_DATA", Path.Combine(Path.GetTempPath(), "sqlserver-" + Port)));
            Instance = Setting("SQLSERVER_INSTANCE", "SQLEXPRESS");
            Directory.CreateDirectory(DataFolder);
            if (Database.FileOf(DataFolder, "master") == null)
                File.WriteAllBytes(Path.Combine(DataFolder, "master.db"), new byte[0]);
            new Thread(Browse) { IsBackground = true }.Start();
            var listener = new TcpListener(IPAddress.Any, Port);
            listener.Start();
            Console.WriteLine($"SQL Server stand-in on port {Port}, instance {Instance}, data in {DataFolder}");
            while (true)
            {
                var client = listener.AcceptTcpClient();
                if (!IsLocal(client.Client.RemoteEndPoint as IPEndPoint)) { client.Close(); continue; }
                new Thread(() => new Session(client).Run()) { IsBackground = true }.Start();
            }
        }

        // Only this machine is served: loopback, or one of its own addresses (where its name resolves to them).
        static bool IsLocal(IPEndPoint ep)
        {
            var address = ep.Address.IsIPv4MappedToIPv6 ? ep.Address.MapToIPv4() : ep.Address;
            return IPAddress.IsLoopback(address) || NetworkInterface.GetAllNetworkInterfaces()
                .Any(n => n.GetIPProperties().UnicastAddresses.Any(u => u.Address.Equals(address)));
        }

        /// <summary>The SQL Browser: answers a query for this instance (or for all) with its TCP port.</summary>
        static void Browse()
        {
            UdpClient udp;
            try { udp = new UdpClient(new IPEndPoint(IPAddress.Any, 1434)); }
            catch (SocketException e)
            {
                Console.WriteLine("SQL Browser port 1434 is taken, instance names are not answered: " + e.Message);
                return;
            }
            while (true)
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                var ask = udp.Receive(ref from);
                if (!IsLocal(from) || ask.Length == 0 || ask[0] < 2 || ask[0] > 4) continue;
                if (ask[0] == 4 && !string.Equals(Encoding.ASCII.GetString(ask, 1, ask.Length - 1).TrimEnd('\0'), Instance, StringComparison.OrdinalIgnoreCase))
                    continue;
                var data = Encoding.ASCII.GetBytes($"ServerName;{Environment.MachineName};InstanceName;{Instance};IsClustered;No;Version;15.0.2000.5;tcp;{Port};;");
                var answer = new byte[3 + data.Length];
                answer[0] = 5;
                BitConverter.GetBytes((ushort)data.Length).CopyTo(answer, 1);
                data.CopyTo(answer, 3);
                udp.Send(answer, answer.Length, from);
            }
        }
    }
}
