// What every test shares: a Player host on a fresh data folder, started on a scene and driven by the
// Player's own commands, as `dotnet run --project examples/Player` is.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Player;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public abstract class PlayerTest : IDisposable
    {
        protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        protected readonly Host host;

        protected PlayerTest(int scene = 0)
        {
            // The editor's playhead is a static, which Unity keeps across scenes: each test starts it at 0, as a fresh start does.
            MAP.curTime = 0;
            host = new Host(dataDir);
            host.Start(scene);
        }

        // Runs the commands and returns what they printed.
        protected string Do(params string[] commands)
        {
            StringBuilder printed = new StringBuilder();
            foreach (string command in commands) printed.Append(host.Do(command));
            return printed.ToString();
        }

        protected static T Get<T>(string path) where T : Component
        {
            return Host.Find(path).GetComponent<T>();
        }

        // Where the game keeps a file it names, e.g. "Score#": persistentDataPath + name + ".csv".
        protected static string Saved(string name)
        {
            return Application.persistentDataPath + name + ".csv";
        }

        // A device whose locale writes one and a half as "1,5" (the Player itself runs invariant).
        protected static void CommaDecimalLocale()
        {
            CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = comma;
        }

        // Title -> song selection, ready for input.
        protected void ToSelection()
        {
            Do("click MenuGUI/GameStart", "wait 4");
        }

        protected void OptionsThen(params string[] clicks)
        {
            Do("click MenuGUI/Option", "wait 0.6");
            foreach (string click in clicks) Do("click MenuGUI/Option/OptionAera/" + click);
            Do("click MenuGUI/Option/OptionAera/OptionBackButton", "wait 0.6");
        }

        public void Dispose()
        {
            try { Directory.Delete(dataDir, true); } catch (IOException) { }
        }
    }
}
