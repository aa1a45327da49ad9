// Stand-in for the game's web server: a minimal HTTP/1.1 server (also usable as an HTTP proxy)
// that answers the game's PHP endpoints from in-memory state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public class Room
    {
        public string Name;
        public string Ip;
        public int Port;
        public int NumPlayers;
    }

    public class Server
    {
        private const string ServerPassword = "YOUR_SERVER_PASSWORD";
        private const string ServerPass = "YOUR_SERVER_PASS";
        private const string PassHere = "YOUR_PASS_HERE";
        private const string ReferralPass = "REFERRAL_PASS_PLACEHOLDER";
        private const string BackupPass = "YOUR_BACKUP_PASSWORD";

        // Path -> accepted PASS values (null: no PASS needed).
        private static readonly Dictionary<string, string[]> Passes = new Dictionary<string, string[]>
        {
            ["/slmp/check_player.php"] = new[] { ServerPassword },
            ["/slmp/init_player.php"] = new[] { ServerPassword, ServerPass },
            ["/slmp/ban_status.php"] = new[] { ServerPassword },
            ["/slmp/get_tickets.php"] = new[] { PassHere },
            ["/slmp/increment_tickets.php"] = new[] { ServerPass },
            ["/slmp/ticket_log.php"] = new[] { ServerPass },
            ["/slmp/get_adts.php"] = new[] { PassHere },
            ["/slmp/update_adts.php"] = new[] { PassHere },
            ["/slmp/save_referral_code.php"] = new[] { ServerPass },
            ["/slmp/process_referral_code.php"] = new[] { ServerPass },
            ["/slmp/process_theme_referral.php"] = new[] { ServerPass },
            ["/slmp/mark_referral.php"] = new[] { ServerPass },
            ["/slmp/get_refers.php"] = new[] { ReferralPass },
            ["/slmp/claim_referral.php"] = new[] { ReferralPass },
            ["/slmp/create_room.php"] = new[] { ServerPass },
            ["/slmp/delete_room.php"] = new[] { ServerPass },
            ["/slmp/alter_roomplayers.php"] = new[] { ServerPass },
            ["/slmp/get_rooms.php"] = new[] { PassHere },
            ["/sineline/backupPlayerData.php"] = new[] { BackupPass },
            ["/sineline/get_player_data.php"] = new[] { BackupPass },
            ["/cues/check_internet.php"] = null,
        };

        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly object gate = new object();
        private readonly Dictionary<string, string> players = new Dictionary<string, string>();
        private readonly HashSet<string> banned = new HashSet<string>();
        private readonly Dictionary<string, int> tickets = new Dictionary<string, int>();
        private readonly List<string> ticketLog = new List<string>();
        private readonly Dictionary<string, DateTime> lastAd = new Dictionary<string, DateTime>();
        private readonly Dictionary<string, string> codeOwners = new Dictionary<string, string>();
        private readonly HashSet<string> referred = new HashSet<string>();
        private readonly Dictionary<string, int> rewards = new Dictionary<string, int>();
        private readonly List<Room> rooms = new List<Room>();
        private readonly Dictionary<string, string> gameData = new Dictionary<string, string>();
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private TcpListener listener;

        // Called with one line per request ("POST /slmp/x.php -> 200 reply"), if set.
        public Action<string> Log;

        public int Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            var thread = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer accept" };
            thread.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            listener?.Stop();
            lock (gate)
            {
                foreach (TcpClient client in clients)
                {
                    client.Close();
                }
                clients.Clear();
            }
        }

        public void Ban(string playerId)
        {
            lock (gate) banned.Add(playerId);
        }

        public int Tickets(string playerId)
        {
            lock (gate) return tickets.GetValueOrDefault(playerId);
        }

        public List<string> TicketLog()
        {
            lock (gate) return new List<string>(ticketLog);
        }

        public void SetLastAd(string playerId, DateTime utc)
        {
            lock (gate) lastAd[playerId] = utc;
        }

        // A copy of the rooms, in creation order.
        public List<Room> Rooms()
        {
            lock (gate) return rooms.ConvertAll(r => new Room { Name = r.Name, Ip = r.Ip, Port = r.Port, NumPlayers = r.NumPlayers });
        }

        // Answers one request: (HTTP status, body). Routes by path only.
        private (int Status, string Body) Handle(string path, Dictionary<string, string> form)
        {
            if (!Passes.TryGetValue(path, out string[] passes))
            {
                return (404, "not found");
            }
            if (passes != null && (!form.TryGetValue("PASS", out string pass) || Array.IndexOf(passes, pass) < 0))
            {
                return (403, "FAIL");
            }
            lock (gate) return (200, Reply(path, form));
        }

        private string Reply(string path, Dictionary<string, string> form)
        {
            string id = form.GetValueOrDefault("PLAYER_ID", "");
            switch (path)
            {
                case "/slmp/check_player.php":
                    return players.ContainsKey(id) ? "1" : "0";
                case "/slmp/init_player.php":
                    if (id.Length == 0 || players.ContainsKey(id)) return "FAIL";
                    players[id] = form.GetValueOrDefault("NAME", "");
                    return "SUCCESS";
                case "/slmp/ban_status.php":
                    if (!players.ContainsKey(id)) return "no_row";
                    return banned.Contains(id) ? "1" : "0";
                case "/slmp/get_tickets.php":
                    return tickets.GetValueOrDefault(id).ToString();
                case "/slmp/increment_tickets.php":
                    if (!int.TryParse(form.GetValueOrDefault("TICKETS"), out int add)) return "FAIL";
                    tickets[id] = tickets.GetValueOrDefault(id) + add;
                    return tickets[id].ToString();
                case "/slmp/ticket_log.php":
                    ticketLog.Add(id + " " + form.GetValueOrDefault("TICKETS", "") + " " + form.GetValueOrDefault("MODE", ""));
                    return "SUCCESS";
                case "/slmp/get_adts.php":
                    DateTime last = lastAd.GetValueOrDefault(id, DateTime.UnixEpoch);
                    return ((long)Math.Floor((DateTime.UtcNow - last).TotalSeconds)).ToString();
                case "/slmp/update_adts.php":
                    lastAd[id] = DateTime.UtcNow;
                    return "SUCCESS";
                case "/slmp/save_referral_code.php":
                    return SaveCode(form.GetValueOrDefault("RCODE", ""), id);
                case "/slmp/process_referral_code.php":
                    return ProcessCode(form.GetValueOrDefault("RCODE", ""), id, 0);
                case "/slmp/process_theme_referral.php":
                    return ProcessCode(form.GetValueOrDefault("RCODE", ""), id, 5);
                case "/slmp/mark_referral.php":
                    if (!players.ContainsKey(id)) return "FAIL";
                    referred.Add(id);
                    return "SUCCESS";
                case "/slmp/get_refers.php":
                    return players.ContainsKey(id) ? rewards.GetValueOrDefault(id).ToString() : "FAIL";
                case "/slmp/claim_referral.php":
                    return Claim(id, form.GetValueOrDefault("CLAIM_TYPE", ""));
                case "/slmp/create_room.php":
                    return CreateRoom(form);
                case "/slmp/delete_room.php":
                    rooms.RemoveAll(r => IsRoom(r, form));
                    return "SUCCESS";
                case "/slmp/alter_roomplayers.php":
                    Room room = rooms.Find(r => IsRoom(r, form));
                    if (room == null || !int.TryParse(form.GetValueOrDefault("VAL"), out int val)) return "FAIL";
                    room.NumPlayers += val;
                    return "SUCCESS";
                case "/slmp/get_rooms.php":
                    return RoomsJson();
                case "/sineline/backupPlayerData.php":
                    if (id.Length == 0) return "FAIL";
                    gameData[id] = form.GetValueOrDefault("GAMEDATA", "");
                    return "success";
                case "/sineline/get_player_data.php":
                    return gameData.GetValueOrDefault(id, "NON");
                case "/cues/check_internet.php":
                    return "0";
                default:
                    return "FAIL";
            }
        }

        private string SaveCode(string code, string id)
        {
            if (code.Length == 0 || id.Length == 0) return "fail";
            foreach (KeyValuePair<string, string> pair in new List<KeyValuePair<string, string>>(codeOwners))
            {
                if (pair.Value == id) codeOwners.Remove(pair.Key);
            }
            codeOwners[code] = id;
            return "SUCCESS";
        }

        private string ProcessCode(string code, string id, int bonusTickets)
        {
            if (code.Length == 0 || id.Length == 0) return "FAIL";
            if (referred.Contains(id)) return "NOT FRESH";
            if (!codeOwners.TryGetValue(code, out string owner) || owner == id) return "INVALID_CODE";
            referred.Add(id);
            rewards[owner] = rewards.GetValueOrDefault(owner) + 1;
            tickets[id] = tickets.GetValueOrDefault(id) + bonusTickets;
            return "SUCCESS";
        }

        private string Claim(string id, string type)
        {
            if (!players.ContainsKey(id) || rewards.GetValueOrDefault(id) <= 0) return "FAIL";
            if (type != "THEME" && type != "TICKET") return "FAIL";
            rewards[id]--;
            if (type == "TICKET") tickets[id] = tickets.GetValueOrDefault(id) + 10;
            return "SUCCESS";
        }

        private string CreateRoom(Dictionary<string, string> form)
        {
            if (!int.TryParse(form.GetValueOrDefault("PORT"), out int port)) return "FAIL";
            int.TryParse(form.GetValueOrDefault("NUMPLAYERS"), out int numPlayers);
            rooms.RemoveAll(r => IsRoom(r, form));
            rooms.Add(new Room { Name = form.GetValueOrDefault("NAME", ""), Ip = form.GetValueOrDefault("IP", ""), Port = port, NumPlayers = numPlayers });
            return "SUCCESS";
        }

        private static bool IsRoom(Room room, Dictionary<string, string> form)
        {
            return room.Ip == form.GetValueOrDefault("IP", "") && room.Port.ToString() == form.GetValueOrDefault("PORT", "");
        }

        private string RoomsJson()
        {
            if (rooms.Count == 0) return "0";
            var json = new StringBuilder("{\"Rooms\":[");
            for (int i = 0; i < rooms.Count; i++)
            {
                Room r = rooms[i];
                if (i > 0) json.Append(',');
                json.Append("{\"name\":").Append(JsonSerializer.Serialize(r.Name, Json))
                    .Append(",\"ip\":").Append(JsonSerializer.Serialize(r.Ip, Json))
                    .Append(",\"port\":").Append(r.Port)
                    .Append(",\"numplayers\":").Append(r.NumPlayers)
                    .Append(",\"pid\":0}");
            }
            return json.Append("]}").ToString();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                lock (gate) clients.Add(client);
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        // Serves requests on one connection until the client closes it or asks to close.
        private void Serve(TcpClient client)
        {
            try
            {
                NetworkStream net = client.GetStream();
                var input = new BufferedStream(net);
                while (true)
                {
                    string requestLine = ReadLine(input);
                    if (requestLine == null) return;
                    if (requestLine.Length == 0) continue;
                    string[] parts = requestLine.Split(' ');
                    if (parts.Length != 3) return;
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    string line;
                    while ((line = ReadLine(input)) != null && line.Length > 0)
                    {
                        int colon = line.IndexOf(':');
                        if (colon > 0) headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    }
                    if (line == null) return;
                    if (headers.GetValueOrDefault("Expect", "").Contains("100-continue", StringComparison.OrdinalIgnoreCase))
                    {
                        net.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                    }
                    byte[] body = ReadBody(input, headers);
                    (int status, string text) = Handle(PathOf(parts[1]), ParseForm(Encoding.UTF8.GetString(body)));
                    bool close = parts[2] != "HTTP/1.1"
                        || headers.GetValueOrDefault("Connection", "").Contains("close", StringComparison.OrdinalIgnoreCase)
                        || headers.GetValueOrDefault("Proxy-Connection", "").Contains("close", StringComparison.OrdinalIgnoreCase);
                    byte[] payload = Encoding.UTF8.GetBytes(text);
                    string reason = status == 200 ? "OK" : status == 403 ? "Forbidden" : "Not Found";
                    string head = "HTTP/1.1 " + status + " " + reason + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: "
                        + payload.Length + "\r\nConnection: " + (close ? "close" : "keep-alive") + "\r\n\r\n";
                    net.Write(Encoding.ASCII.GetBytes(head));
                    net.Write(payload);
                    Log?.Invoke(parts[0] + " " + PathOf(parts[1]) + " -> " + status + " " + Shorten(text));
                    if (close) return;
                }
            }
            catch (Exception)
            {
                // Connection dropped or malformed request: just close it.
            }
            finally
            {
                client.Close();
                lock (gate) clients.Remove(client);
            }
        }

        private static byte[] ReadBody(Stream input, Dictionary<string, string> headers)
        {
            if (headers.GetValueOrDefault("Transfer-Encoding", "").Contains("chunked", StringComparison.OrdinalIgnoreCase))
            {
                var body = new MemoryStream();
                while (true)
                {
                    string sizeLine = ReadLine(input) ?? throw new EndOfStreamException();
                    int semicolon = sizeLine.IndexOf(';');
                    int size = Convert.ToInt32((semicolon >= 0 ? sizeLine.Substring(0, semicolon) : sizeLine).Trim(), 16);
                    if (size == 0) break;
                    byte[] chunk = new byte[size];
                    input.ReadExactly(chunk, 0, size);
                    body.Write(chunk, 0, size);
                    ReadLine(input);
                }
                while (!string.IsNullOrEmpty(ReadLine(input)))
                {
                    // Skip trailers.
                }
                return body.ToArray();
            }
            int length = int.TryParse(headers.GetValueOrDefault("Content-Length"), out int n) ? n : 0;
            byte[] bytes = new byte[length];
            input.ReadExactly(bytes, 0, length);
            return bytes;
        }

        // Reads one line ending in LF (CR stripped); null at end of stream.
        private static string ReadLine(Stream input)
        {
            var bytes = new List<byte>();
            while (true)
            {
                int b = input.ReadByte();
                if (b < 0) return null;
                if (b == '\n') break;
                bytes.Add((byte)b);
            }
            if (bytes.Count > 0 && bytes[bytes.Count - 1] == '\r') bytes.RemoveAt(bytes.Count - 1);
            return Encoding.Latin1.GetString(bytes.ToArray());
        }

        // Absolute form (proxy) or origin form; the query string is dropped.
        private static string PathOf(string target)
        {
            if (!target.StartsWith('/') && Uri.TryCreate(target, UriKind.Absolute, out Uri uri)) return uri.AbsolutePath;
            int query = target.IndexOf('?');
            return query >= 0 ? target.Substring(0, query) : target;
        }

        private static Dictionary<string, string> ParseForm(string body)
        {
            var form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string key = equals >= 0 ? pair.Substring(0, equals) : pair;
                string value = equals >= 0 ? pair.Substring(equals + 1) : "";
                form[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
            }
            return form;
        }

        private static string Shorten(string text)
        {
            string flat = text.Replace("\r", " ").Replace("\n", " ");
            return flat.Length <= 60 ? flat : flat.Substring(0, 57) + "...";
        }
    }
}
