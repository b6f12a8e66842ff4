// Stand-in for the game's PHP player server: an in-memory HTTP server on 127.0.0.1 that answers DataBase's forms.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
    /// <summary>
    /// Serves http://127.0.0.1:PORT/ (any path). Each POSTed application/x-www-form-urlencoded form
    /// carries a mode (register, searchforplayer, getToplist, playerwin, pcwin); the answer is rows
    /// ending with ';', fields split by '|', the first field 1 for success and 0 otherwise.
    /// </summary>
    public sealed class Server : IDisposable
    {
        private sealed class Player
        {
            public int Id;
            public string Imei;
            public string Name = "";
            public string Email = "";
            public int Level;
            public int Wins;
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly object gate = new object();
        private readonly List<Player> players = new List<Player>(); // in order of registration
        private Thread thread;

        public Server(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Listen) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        public void Dispose()
        {
            if (listener.IsListening)
            {
                listener.Stop();
            }
            listener.Close();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return; // stopped
                }
                Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                byte[] bytes = Encoding.UTF8.GetBytes(Answer(ParseForm(body)));
                context.Response.StatusCode = 200;
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException)
            {
                // The client went away or the server is stopping.
            }
        }

        private static Dictionary<string, string> ParseForm(string body)
        {
            var form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                string value = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
                form[key] = value;
            }
            return form;
        }

        private string Answer(Dictionary<string, string> form)
        {
            form.TryGetValue("mode", out string mode);
            form.TryGetValue("imei", out string imei);
            lock (gate)
            {
                switch (mode)
                {
                    case "register":
                        if (imei == null)
                        {
                            return "0;";
                        }
                        Update(imei, form, false);
                        return "1;";

                    case "searchforplayer":
                    {
                        if (imei == null)
                        {
                            return "0;";
                        }
                        Player me = Update(imei, form, true);
                        var answer = new StringBuilder("1;");
                        foreach (Player p in players.Where(p => p != me))
                        {
                            answer.Append(p.Id).Append('|').Append(p.Name).Append('|').Append(p.Level).Append(';');
                        }
                        return answer.ToString();
                    }

                    case "getToplist":
                    {
                        Player me = players.Find(p => p.Imei == imei);
                        var answer = new StringBuilder("1|" + (me == null ? 0 : me.Wins) + ";");
                        foreach (Player p in players.OrderByDescending(p => p.Wins).ThenBy(p => p.Id).Take(10))
                        {
                            answer.Append(p.Name).Append('|').Append(p.Level).Append('|').Append(p.Wins).Append(';');
                        }
                        return answer.ToString();
                    }

                    case "playerwin":
                        return Win(players.Find(p => p.Imei == imei));

                    case "pcwin":
                        form.TryGetValue("pcid", out string pcid);
                        int.TryParse(pcid, out int id);
                        return Win(players.Find(p => p.Id == id));

                    default:
                        return "0;";
                }
            }
        }

        // Adds the player of that imei, or updates it, from the form's name and email (and level).
        private Player Update(string imei, Dictionary<string, string> form, bool withLevel)
        {
            Player player = players.Find(p => p.Imei == imei);
            if (player == null)
            {
                player = new Player { Id = players.Count + 1, Imei = imei };
                players.Add(player);
            }
            if (form.TryGetValue("name", out string name))
            {
                player.Name = name;
            }
            if (form.TryGetValue("email", out string email))
            {
                player.Email = email;
            }
            if (withLevel && form.TryGetValue("level", out string level) && int.TryParse(level, out int number))
            {
                player.Level = number;
            }
            return player;
        }

        private static string Win(Player player)
        {
            if (player == null)
            {
                return "0;";
            }
            player.Wins++;
            return "1;";
        }
    }
}
