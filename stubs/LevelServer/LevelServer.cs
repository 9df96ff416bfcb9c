/*
 * Stand-in for the game's online level server (levels.example), kept in memory: logins, level
 * records with plays and ratings, and the uploaded level files. It listens on the loopback
 * address and port given at its start; the game reaches it as its HTTP proxy
 * (http_proxy=http://127.0.0.1:PORT), so requests arrive as POST http://levels.example/reg.php.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class LevelServer
{
    class Level
    {
        public int id, plays, ratingSum, ratingCount;
        public string name, author, date;
        public bool visible = true;
        public string Row => id + "]" + name + "!.!" + author + "!.!" + ratingSum + "!.!" + plays + "!.!" + date + "!.!" + ratingCount;
    }

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5080").WaitForShutdown();
    }

    /// <summary>Starts a server with empty storage on the given loopback URL.</summary>
    public static WebApplication Start(string url)
    {
        var logins = new HashSet<string>();
        var levels = new List<Level>();
        var files = new Dictionary<string, byte[]>();
        var builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        WebApplication app = builder.Build();
        app.Urls.Add(url);

        IEnumerable<Level> Visible() => levels.Where(l => l.visible);
        string Rows(IEnumerable<Level> list) => string.Join("\n", list.Select(l => l.Row));
        int IdOf(string name) => int.TryParse(name.Split(']')[0], out int id) ? id : -1;
        void Post(string path, Func<IFormCollection, string> answer) =>
            app.MapPost(path, async (HttpRequest request) =>
            {
                IFormCollection form = await request.ReadFormAsync();
                lock (levels) return answer(form);
            });

        Post("/reg.php", f => logins.Add(f["login"]) ? "true" : "false");
        Post("/show.php", f =>
        {
            int start = int.Parse(f["start"]), count = int.Parse(f["count"]);
            IEnumerable<Level> sorted = f["type"] == "1" ? Visible().OrderByDescending(l => l.plays)
                : f["type"] == "2" ? Visible().OrderByDescending(l => l.ratingSum / Math.Max(l.ratingCount, 1))
                : Visible().OrderByDescending(l => l.id);
            return Rows(sorted.Skip(start).Take(count));
        });
        Post("/author.php", f => Rows(Visible().Where(l => l.author == f["author"])));
        Post("/search.php", f => Rows(Visible().Where(l => (f["type"] == "1" ? l.author : l.name).Contains(f["name"].ToString()))));
        Post("/update.php", f =>
        {
            Level level = levels.FirstOrDefault(l => l.id == int.Parse(f["id"]));
            if (level != null) level.plays++;
            return "true";
        });
        Post("/rate.php", f =>
        {
            Level level = levels.FirstOrDefault(l => l.id == IdOf(f["name"]));
            if (level == null) return "false";
            level.ratingSum += int.Parse(f["value"]);
            level.ratingCount++;
            return "true";
        });
        Post("/unvisible.php", f =>
        {
            Level level = levels.FirstOrDefault(l => l.id == IdOf(f["name"]));
            if (level != null) level.visible = false;
            return "true";
        });
        Post("/uploadLevel.php", f =>
        {
            if (f.Files.Count == 0)
            {
                var level = new Level { id = levels.Count + 1, name = f["name"], author = f["author"], date = DateTime.UtcNow.ToString("yyyy-MM-dd") };
                levels.Add(level);
                return level.id.ToString();
            }
            IFormFile file = f.Files[0];
            string name = file.FileName.Substring(file.FileName.IndexOf(']') + 1);
            string levelName = Path.GetFileNameWithoutExtension(name) + ".level";
            Level record = levels.LastOrDefault(l => l.name == levelName);
            if (record == null) return "false";
            using var data = new MemoryStream();
            file.CopyTo(data);
            files[record.id + "]" + name] = data.ToArray();
            return record.id.ToString();
        });
        app.MapGet("/levels/{file}", (string file) =>
        {
            lock (levels)
                return files.TryGetValue(Uri.UnescapeDataString(file), out byte[] data)
                    ? Results.Bytes(data, "application/octet-stream") : Results.NotFound();
        });
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }
}
