// STAND-IN: not the game's site. A small local replacement for the game's army site and player-search
// page, so that ArmyProject can be run and tested on one machine. It listens on this machine only and
// re-reads its data folder on every request:
//   GET  (any path)   the army list, armies.txt as it is (the format WebContent reads);
//   POST Perso=NAME   the search page of that player from players.txt, in the cell layout that
//                     FollowingPeople reads; a page with no player link when the name is unknown.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandInSite
{
    public class Site
    {
        private readonly string folder;
        private readonly TcpListener listener;

        public Site(string dataFolder, int port)
        {
            folder = dataFolder;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>
        /// Usage: StandInSite [port] [data folder]; by default 18085 and the data folder beside the exe.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 18085;
            string dataFolder = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            new Site(dataFolder, port).Start();
            Console.WriteLine("Stand-in site on http://localhost:" + port + "/ serving " + dataFolder + "; Enter stops it.");
            Console.ReadLine();
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                using (client)
                {
                    try
                    {
                        Answer(client.GetStream());
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }

        private void Answer(NetworkStream stream)
        {
            string head = ReadHead(stream);
            string body = "";
            string contentLength = HeaderValue(head, "Content-Length");
            int length = contentLength == null ? 0 : int.Parse(contentLength);
            if (length > 0)
            {
                if ("100-continue".Equals(HeaderValue(head, "Expect"), StringComparison.OrdinalIgnoreCase))
                {
                    Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                }
                byte[] bytes = new byte[length];
                for (int read = 0; read < length;)
                {
                    int n = stream.Read(bytes, read, length - read);
                    if (n == 0) break;
                    read += n;
                }
                body = Encoding.UTF8.GetString(bytes);
            }
            bool post = head.StartsWith("POST");
            string page = post ? PlayerPage(body) : File.ReadAllText(Path.Combine(folder, "armies.txt"));
            byte[] content = Encoding.UTF8.GetBytes(page);
            Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: " + (post ? "text/html" : "text/plain")
                + "; charset=utf-8\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(content, 0, content.Length);
        }

        /// <summary>
        /// players.txt holds one player a line: Name;Country;ProvinceHab;CityHab;State;Level;Reputation;Ecus;CitySaw;Maj
        /// with Maj as yyyy-MM-dd HH:mm, written on the page as yyyy-MM-dd à HH:mm.
        /// </summary>
        private string PlayerPage(string form)
        {
            string name = "";
            foreach (string pair in form.Split('&'))
            {
                if (pair.StartsWith("Perso="))
                {
                    name = WebUtility.UrlDecode(pair.Substring(6));
                }
            }
            foreach (string line in File.ReadAllLines(Path.Combine(folder, "players.txt"), Encoding.UTF8))
            {
                string[] f = line.Split(';');
                if (f.Length < 10 || !f[0].Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                string maj = f[9].Replace(" ", " à ");
                return "<html><body><table><tr><th>Nom</th></tr><tr>"
                    + "<td><a href=\"javascript:popupPerso('" + f[0] + "')\">" + f[0] + "</a></td>"
                    + "<td>" + f[1] + "</td><td>" + f[2] + "</td><td>" + f[3] + "</td><td>" + f[4] + "</td>"
                    + "<td><p align=left>" + f[5] + "</td><td><p align=left>" + f[6] + "</td><td><p align=left>" + f[7] + "</td>"
                    + "<td></td><td></td><td></td><td>" + f[8] + "</td><td>" + maj + "</td>"
                    + "</tr></table></body></html>";
            }
            return "<html><body><table><tr><th>Nom</th></tr></table><p>Aucun personnage trouvé.</p></body></html>";
        }

        private static string ReadHead(NetworkStream stream)
        {
            StringBuilder head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0) break;
                head.Append((char)b);
            }
            return head.ToString();
        }

        private static string HeaderValue(string head, string name)
        {
            foreach (string line in head.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (line.StartsWith(name + ":", StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(name.Length + 1).Trim();
                }
            }
            return null;
        }

        private static void Write(NetworkStream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
