/*
 * Runs the game as a child process for the tests. It starts Example.dll under dotnet with
 * PERSISTENT_DATA_PATH set to a test folder, writes one text command per line, and reads back a
 * screen dump that ends with a blank line. Helpers parse the dump with regular expressions into
 * scores, gem counts and bubble pieces, and build moves such as chain drags and whole-level play
 * from it. Standard error is collected as a log for checks on events and sounds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public record Piece(string Type, int X, int Y, string Bonus);

public sealed class Game : IDisposable
{
	public readonly string Dir;
	readonly bool ownsDir;
	readonly Process process;
	readonly StringBuilder log = new StringBuilder();

	public string Screen { get; private set; }
	public List<Piece> Popped { get; private set; }

	public Game(string dir = null, string prefs = null)
	{
		// A folder passed in belongs to the caller, for example a second game reopening saved
		// data, so Dispose deletes only a fresh temporary folder.
		ownsDir = dir == null;
		Dir = dir ?? Directory.CreateTempSubdirectory("cbd").FullName;
		if (prefs != null) File.WriteAllText(Path.Combine(Dir, "playerprefs.txt"), prefs);
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"") {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
		};
		info.Environment["PERSISTENT_DATA_PATH"] = Dir;
		process = Process.Start(info);
		process.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
		process.BeginErrorReadLine();
		// Reads the first screen right away, so Screen is ready before the first command.
		Screen = read();
	}

	public static string OldPrefs(int gems, params int[] hearts)
	{
		// Builds tab-separated key/value lines with one heart count per level and a high score of
		// 3000 per heart. For example, OldPrefs(5, 3, 1) gives hearts 3|1 and high scores
		// 9000|3000.
		return "PBAppVersion\t1.2.31\nggPlayCounter\t" + gems + "\nggHeartsPerLevel\t" + string.Join("|", hearts) + "\nggHighScorePerLevel\t" + string.Join("|", hearts.Select(h => h * 3000)) + "\n";
	}

	public static Game Upgraded(int gems, params int[] hearts)
	{
		// With these prefs the game opens on an alert, which OK dismisses.
		Game g = new Game(prefs: OldPrefs(gems, hearts));
		g.Do("wait 1", "tap OK", "wait 1");
		return g;
	}

	string read()
	{
		StringBuilder sb = new StringBuilder();
		while (true) {
			var line = process.StandardOutput.ReadLineAsync();
			// Each line may take up to two minutes. A timeout throws with the text read so far,
			// and a null line means the process ended, which is reported together with its log.
			if (!line.Wait(120000)) throw new TimeoutException(sb.ToString());
			if (line.Result == null) throw new Exception("the game ended:\n" + sb + Log);
			if (line.Result.Length == 0) return sb.ToString();
			sb.AppendLine(line.Result);
		}
	}

	public string Do(params string[] commands)
	{
		foreach (string c in commands) {
			process.StandardInput.WriteLine(c);
			Screen = read();
			// A reply starting with "no " or "unknown" marks a rejected command and fails the test
			// at once.
			Assert.False(Screen.StartsWith("no ") || Screen.StartsWith("unknown"), c + "\n" + Screen);
		}
		return Screen;
	}

	public bool Has(string line)
	{
		return Screen.Contains(line + "\n");
	}

	public void Shows(string text)
	{
		Assert.True(Screen.Contains(text), "expected:\n" + text + "\nin:\n" + Screen);
	}

	public string Log { get { lock (log) return log.ToString(); } }

	public string Quit()
	{
		process.StandardInput.Close();
		process.WaitForExit();
		return Log;
	}

	public void Dispose()
	{
		if (!process.HasExited) process.Kill();
		process.Dispose();
		if (ownsDir) Directory.Delete(Dir, true);
	}

	public int Number(string pattern)
	{
		Match m = Regex.Match(Screen, pattern);
		Assert.True(m.Success, pattern + "\n" + Screen);
		return int.Parse(m.Groups[1].Value.Replace(",", ""));
	}

	/// <summary>
	/// Captures the first label of only digits and commas among the label lines right after
	/// GamePlayPanel. Number strips the commas, so 1,200 reads as 1200.
	/// </summary>
	public int Score { get { return Number(@"GamePlayPanel\n(?:  label (?![\d,]+\n).*\n)*  label ([\d,]+)\n"); } }

	public int Gems()
	{
		Do("wait 1", "tap Gems");
		int gems = Number(@"Gem Shop\n  label (\d+)\n");
		Do("tap Close");
		return gems;
	}

	public List<Piece> Pieces()
	{
		int at = Screen.IndexOf("pieces\n");
		if (at < 0) return new List<Piece>();
		return Regex.Matches(Screen.Substring(at), @"^  (\w+) (\d+),(\d+) ?(\w*)$", RegexOptions.Multiline)
			.Select(m => new Piece(m.Groups[1].Value, int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value), m.Groups[4].Value)).ToList();
	}

	public List<Piece> Group(string type = null, string except = null, string bonus = "")
	{
		List<Piece> before = Pieces();
		Do("wait 0.1");
		// Keeps pieces that moved less than 5 (summing x and y distance) during the 0.1 s wait,
		// lie above y 600, carry the requested bonus and are not of the excluded type. With no
		// type given, the largest group wins.
		var groups = Pieces().Where(p => (type == null ? p.Type.StartsWith("GP") : p.Type == type) && p.Y < 600 && p.Bonus == bonus && p.Type != except && before.Any(q => q.Type == p.Type && Math.Abs(q.X - p.X) + Math.Abs(q.Y - p.Y) < 5)).GroupBy(p => p.Type);
		var group = type == null ? groups.OrderByDescending(g => g.Count()).FirstOrDefault() : groups.FirstOrDefault(g => g.Key == type);
		return group == null ? new List<Piece>() : group.OrderBy(p => p.Y).ToList();
	}

	public string Drag(IEnumerable<Piece> chain)
	{
		return Do("drag " + string.Join(" ", chain.Select(p => p.X + "," + p.Y)));
	}

	public int Pop(Func<IEnumerable<Piece>> find, int length = 3)
	{
		for (int i = 0; i < 40; i++) {
			// A chain counts only when find yields at least length pieces and the drag raises the
			// score. The gain is returned; otherwise the loop waits half a second, for up to 40
			// tries.
			List<Piece> chain = find().Take(length).ToList();
			if (chain.Count == length) {
				int score = Score;
				Drag(chain);
				Popped = chain;
				if (Score > score) return Score - score;
			}
			Do("wait 0.5");
		}
		throw new Exception("no chain of " + length + ":\n" + Screen);
	}

	public void StartLevel(string zone, int level)
	{
		Do("tap Zones", "tap " + zone, "tap " + level);
		// Some levels open with an alert first, which must be dismissed before Start.
		if (Screen.Contains("alert\n")) Do("tap OK");
		Do("tap Start");
	}

	public bool Over { get { return Has("LevelWinPanel") || Has("GameOverPanel"); } }

	public void Play()
	{
		// Each round drags up to six pieces of the largest resting group, for at most 200 rounds,
		// until a win or game-over panel shows.
		for (int i = 0; i < 200 && !Over; i++) {
			List<Piece> chain = Group();
			if (chain.Count >= 3) Drag(chain.Take(6));
			if (!Over) Do("wait 0.5");
		}
		Assert.True(Over, Screen);
	}
}
