// Stand-in for the game's leaderboard server: serves /score and /rank on loopback from an in-memory player table.
using System.Net;
using System.Text;
using Newtonsoft.Json;

int port = int.Parse(args[0]);
string playersFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "players.json");
var players = JsonConvert.DeserializeObject<Dictionary<string, Player>>(File.ReadAllText(playersFile));

string prefix = $"http://127.0.0.1:{port}/";
var listener = new HttpListener();
listener.Prefixes.Add(prefix);
listener.Start();
Console.WriteLine($"RankServer listening on {prefix}");
Console.Out.Flush();

while (true)
{
    var context = listener.GetContext();
    var query = context.Request.QueryString;
    string userMark = query["userMark"];
    int status = 200;
    object body;
    switch (context.Request.Url.AbsolutePath)
    {
        case "/score":
            if (!players.TryGetValue(userMark ?? "", out var player))
            {
                body = new { error = 10006 };
                break;
            }
            player.achievement = Math.Max(player.achievement, int.Parse(query["score"]));
            body = new { error = 0 };
            break;
        case "/rank":
            var ranks = players
                .OrderByDescending(p => p.Value.achievement)
                .Take(int.Parse(query["pageSize"] ?? "30"))
                .Select((p, i) => new { key = p.Key, row = Row(p.Value, i + 1) })
                .ToList();
            players.TryGetValue(userMark ?? "", out var me);
            var self = ranks.FirstOrDefault(r => r.key == userMark)?.row ?? Row(me ?? new Player { nickName = "" }, -1);
            body = new { error = 0, ranks = ranks.Select(r => r.row), self };
            break;
        default:
            status = 404;
            body = new { error = 404 };
            break;
    }
    byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
    context.Response.StatusCode = status;
    context.Response.ContentType = "application/json; charset=utf-8";
    context.Response.ContentLength64 = bytes.Length;
    context.Response.OutputStream.Write(bytes);
    context.Response.Close();
}

static object Row(Player p, int serial) => new { p.achievement, p.headImage, p.nickName, serial };

class Player
{
    public string nickName { get; set; }
    public int achievement { get; set; }
    public int headImage { get; set; }
}
