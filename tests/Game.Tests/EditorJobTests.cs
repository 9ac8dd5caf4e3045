// The chart editor's jobs, each driven through the Player's scene 1 as a user would.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // What the editor tests share: scene 1, the first song's chart file and a few looks at the scene.
    public abstract class EditorTest : PlayerTest
    {
        // One step of the 1/16 grid of the first song (135 BPM).
        protected const float Step = 60f / 135f / 4f;

        // Notes at 1.0 s (lane 1), 2.0 s (lane 3, length 3) and 3.5 s (lane 6) of the RAW clip (+4 s in the file).
        protected static readonly string[] Chart = { "5,1,0,0,0,0,0", "6,0,0,3,0,0,0", "7.5,0,0,0,0,0,1", "9999" };

        protected EditorTest() : base(1) { }

        protected static string ChartFile => Saved("9088a#1");

        // Writes the chart file (Chart unless rows are given), then opens Preview and waits out its build.
        protected void Preview(params string[] rows)
        {
            File.WriteAllLines(ChartFile, rows.Length > 0 ? rows : Chart);
            Do("click PreviewButton", "wait 2.1");
        }

        // The saved chart's rows, split into cells.
        protected static List<string[]> SavedRows()
        {
            return File.ReadAllLines(ChartFile).Select(l => l.Split(',')).ToList();
        }

        protected static List<List<string>> Map => Scenes.Root.GetComponent<NodeCreater>().map;

        protected static bool On(string button) => Get<Button>(button).interactable;

        // The (first) note placed on a lane.
        protected static NodeMoveEdit Note(int lane) => Get<NodeMoveEdit>("NodeLine" + lane + "/Node(Clone)");

        protected static float RowTime(IList<string> row) => float.Parse(row[0]);

        // The row's lane cells, e.g. "0,0,3,0,0,0".
        protected static string Lanes(IList<string> row) => string.Join(",", row.Skip(1));

        protected void Add(string time, string lane, string length)
        {
            Do("click NewNodeButton", "type InputTimeAera " + time, "type InputNodeLineAera " + lane,
               "type InputLengthAera " + length, "click InputDataButton", "wait 0.05");
        }
    }

    public class EditorJobTests : EditorTest
    {
        // Whether one of the lane's recording markers is in flight.
        static bool Flying(int lane)
        {
            Transform aera = Host.Find("NodeLine" + lane + "/TapAera").transform;
            for (int i = 0; i < aera.childCount; i++)
                if (aera.GetChild(i).GetComponent<PreNodeMove>().move) return true;
            return false;
        }

        static bool Lit(int lane) => Host.Find("NodeLine" + lane + "/NodeCreater/NodeLight/Bar1").activeSelf;

        // Choose a song; Preview is on only when its chart file exists; the list wraps over 7 songs.
        [Fact]
        public void ChooseSong()
        {
            File.WriteAllText(Saved("9089a#1"), "9999\n");
            string shown = Do("wait 0.1", "show");
            Assert.Contains("MusicText: カナリアスキップ", shown);
            Assert.Contains("[PreviewButton] (off)", shown);
            shown = Do("click MusicText/DownAdd", "show");
            Assert.Contains("MusicText: 時計図書館", shown);
            Assert.Contains("[PreviewButton]\n", shown);
            Assert.Equal("9089aRAW", MAP.audioSource.clip.name);
            shown = Do("click MusicText/UpAdd", "click MusicText/UpAdd", "show");
            Assert.Contains("MusicText: 傾き屋根から見た景色", shown);
            Assert.Contains("[PreviewButton] (off)", shown);
            Assert.Contains("MusicText: カナリアスキップ", Do("click MusicText/DownAdd", "show"));
        }

        // Record by keys and lane taps; markers fly, lane lights flash; Done saves the snapped, sorted chart with 9999,
        // with a point for decimals whatever the device's locale.
        [Fact]
        public void RecordAndDone()
        {
            CommaDecimalLocale();
            Do("click StartButton", "wait 4", "key s");
            Assert.True(Flying(1));
            Assert.False(Flying(2));
            Do("wait 0.4");
            Assert.False(Lit(1));
            Do("wait 0.45");
            Assert.True(Lit(1));
            Assert.False(Lit(2));
            Do("wait 0.5", "key d", "wait 0.5", "touch NodeLine3/TapAera");
            Assert.Contains("LoadingText: Done!", Do("wait 10", "show"));
            Assert.Contains("CounterText: Saved", Do("click DoneButton", "wait 0.1", "show"));
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

            List<string[]> rows = SavedRows();
            Assert.Equal(new[] { "1,0,0,0,0,0", "0,1,0,0,0,0", "0,0,1,0,0,0" }, rows.Take(3).Select(Lanes));
            Assert.Equal("9999", string.Join(",", rows[3]));
            float last = 0;
            foreach (string[] row in rows.Take(3))
            {
                float steps = (RowTime(row) - 4) / Step;
                Assert.Equal(System.Math.Round(steps), steps, 3);
                Assert.True(RowTime(row) > last);
                last = RowTime(row);
            }
        }

        // Stop drops the take and rewinds; Reset after a finished take turns Done off and makes Record and Preview available.
        [Fact]
        public void StopAndReset()
        {
            string shown = Do("click StartButton", "wait 4", "key s", "wait 0.1", "click StopButton", "show");
            Assert.Contains("StartButton/Text: Record", shown);
            Assert.Contains("CounterText: \n", shown);
            Assert.False(MAP.audioSource.isPlaying);
            Assert.Equal(0f, MAP.audioSource.time);

            // Reset drops a finished take too: Done goes off and the chart on file stays.
            File.WriteAllLines(ChartFile, Chart);
            Assert.Contains("StopButton/Text: Reset", Do("click StartButton", "wait 13.5", "show"));
            Assert.True(On("DoneButton"));
            shown = Do("click StopButton", "click DoneButton", "wait 0.1", "show");
            Assert.Contains("StopButton/Text: STOP", shown);
            Assert.Contains("[DoneButton] (off)", shown);
            Assert.Contains("[StartButton]\n", shown);
            Assert.Contains("[PreviewButton]\n", shown);
            Assert.Equal(Chart, File.ReadAllLines(ChartFile));
        }

        // Preview builds the notes, plays them, pauses, stops, and scrubs by the Scrollbar and the ±5 % buttons.
        [Fact]
        public void PreviewPlayPauseStopScrub()
        {
            Preview();
            Assert.Contains("LoadingText: 3/3", Do("show"));
            Transform first = Note(1).transform;
            float start = first.localPosition.z;

            Do("click PreviewStartButton", "wait 1.5");
            Assert.True(MAP.audioSource.isPlaying);
            float moved = first.localPosition.z;
            Assert.True(moved < start - 0.3f);
            Assert.Contains("LoadingText: Pause", Do("click PreviewStartButton", "wait 0.5", "show"));
            Assert.False(MAP.audioSource.isPlaying);
            Assert.Equal(moved, first.localPosition.z, 3);
            // +5 % steps on from where playback paused.
            float paused = MAP.audioSource.time;
            Assert.Contains("CounterText: MusicTime : " + (paused + 0.5f).ToString("F3"), Do("click Scrollbar/UpAdd", "show"));

            Do("click PreviewStopButton");
            Assert.Equal(start, first.localPosition.z, 3);
            Assert.Equal(0f, MAP.audioSource.time);

            Assert.Contains("CounterText: MusicTime : 0.500", Do("slide Scrollbar 0.05", "show"));
            Assert.InRange(first.localPosition.z, 0.4f, 0.6f);
            Assert.Equal(0.5f, MAP.audioSource.time, 3);
            Assert.Contains("CounterText: MusicTime : 1.000", Do("click Scrollbar/UpAdd", "show"));
            Assert.Contains("CounterText: MusicTime : 0.500", Do("click Scrollbar/DownAdd", "show"));
        }

        // Touching a note selects it: highlighted, its data shown, the edit buttons on.
        [Fact]
        public void SelectByTouch()
        {
            Preview();
            Assert.False(On("DeleteNodeButton"));
            string shown = Do("touch NodeLine3/Node(Clone)", "show");
            Assert.Contains("NodeDataText: MoveTime : 2.0000\\nNodeLine : 3\\nNodeNum : 2\\nLength : 3\\nNodeSum : 3", shown);
            Assert.True(On("DeleteNodeButton") && On("LocateChange/UpAdd") && On("LengthChange/DownAdd"));
            Assert.Equal(new Color(1, 1, 0), Note(3).GetComponent<Renderer>().material.color);

            Do("touch NodeLine1/Node(Clone)");
            Assert.Equal(new Color(1, 1, 0), Note(1).GetComponent<Renderer>().material.color);
            Assert.NotEqual(new Color(1, 1, 0), Note(3).GetComponent<Renderer>().material.color);
        }

        // Find selects a note by its time or by its number and scrolls to just before it.
        [Fact]
        public void FindByTimeOrNumber()
        {
            Preview();
            string shown = Do("click PreviewFindNodeButton", "type InputTimeAera 3.4", "click InputDataButton", "show");
            Assert.Contains("NodeDataText: MoveTime : 3.5000\\nNodeLine : 6\\nNodeNum : 3", shown);
            Assert.DoesNotContain("[InputDataButton]", shown);
            Assert.Equal((3.5f - 4 * Step) / 10f, Get<Scrollbar>("Scrollbar").value, 3);
            Assert.True(On("LocateChange/UpAdd"));

            shown = Do("click PreviewFindNodeButton", "type InputLengthAera 2", "click InputDataButton", "show");
            Assert.Contains("NodeDataText: MoveTime : 2.0000\\nNodeLine : 3\\nNodeNum : 2", shown);
            Assert.Equal(new Color(1, 1, 0), Note(3).GetComponent<Renderer>().material.color);

            // Play Map then starts from the found place.
            Do("click PreviewStartButton", "wait 1.2");
            Assert.InRange(MAP.audioSource.time, 2 - 4 * Step, 2 - 4 * Step + 0.3f);
        }

        // New adds a note from the typed time (snapped to the grid), lane and length.
        [Fact]
        public void AddNote()
        {
            Preview();
            Add("4.2", "2", "5");
            NodeMoveEdit added = Note(2);
            Assert.Equal(38 * Step, added.moveTime, 3);
            Assert.Equal(5, added.NodeType);
            Assert.Equal(5 * 0.039f, added.transform.localScale.z, 4);
            Assert.Contains("MoveTime : 4.2222\\nNodeLine : 2\\nNodeNum : 4\\nLength : 5\\nNodeSum : 4", Do("show"));
            Assert.Equal(38 * Step + 4, RowTime(Map[3]), 3);
            Assert.Equal("0,5,0,0,0,0", Lanes(Map[3]));
            Assert.True(On("PreviewSaveButton"));
        }

        // Delete removes the selected note from its lane and from the chart.
        [Fact]
        public void DeleteNote()
        {
            Preview();
            string shown = Do("touch NodeLine1/Node(Clone)", "click DeleteNodeButton", "wait 0.05", "show");
            Assert.True(Host.Find("NodeLine1/Node(Clone)") == null);
            Assert.Contains("CounterText: Node deleted\\nNodeSum : 2", shown);
            Assert.Contains("[DeleteNodeButton] (off)", shown);
            Assert.Equal(new[] { "6", "7.5", "9999" }, Map.Select(r => r[0]));
            Assert.True(On("PreviewSaveButton"));
        }

        // A selected note moves by grid steps in time, to another lane, and grows longer; its chart row follows.
        [Fact]
        public void MoveAndLengthen()
        {
            Preview();
            Do("touch NodeLine1/Node(Clone)", "click LocateChange/UpAdd", "click LocateChange/UpAdd", "click LocateChange/DownAdd");
            NodeMoveEdit note = Note(1);
            Assert.Equal(1 + Step, note.moveTime, 4);
            Assert.Equal(5 + Step, RowTime(Map[0]), 4);

            Do("click LocateChange/RightAdd", "click LengthChange/UpAdd");
            Assert.Same(note, Note(2));
            Assert.Equal(2, note.curNodeLine);
            Assert.Equal(2, note.NodeType);
            Assert.Equal(2 * 0.039f, note.transform.localScale.z, 4);
            Assert.Equal("0,2,0,0,0,0", Lanes(Map[0]));
            Assert.Contains("MoveTime : 1.1111\\nNodeLine : 2\\nNodeNum : 1\\nLength : 2", Do("show"));
        }

        // Save writes the edited chart, sorted by time, back to the song's chart file.
        [Fact]
        public void SaveEdit()
        {
            Preview();
            Add("0.3", "4", "1");
            Assert.Contains("CounterText: Saved", Do("click PreviewSaveButton", "wait 0.05", "show"));
            List<string[]> rows = SavedRows();
            Assert.Equal(5, rows.Count);
            Assert.Equal(3 * Step + 4, RowTime(rows[0]), 3);
            Assert.Equal("0,0,0,1,0,0", Lanes(rows[0]));
            Assert.Equal(new[] { "5", "6", "7.5", "9999" }, rows.Skip(1).Select(r => r[0]));
        }

        // Menu in preview goes back to record mode, where Record counts down again; Menu again fades out and loads the game (scene 0).
        [Fact]
        public void BackToRecordThenGame()
        {
            Preview();
            string shown = Do("click PreviewStartButton", "wait 1.5", "click PreviewStartButton", "click MenuButton", "wait 0.05", "show");
            Assert.Contains("MenuButton/Text: Gamemode", shown);
            Assert.Contains("[StartButton]\n", shown);
            Assert.Contains("[PreviewButton]\n", shown);
            Assert.DoesNotContain("[PreviewStartButton]", shown);
            Assert.True(Host.Find("NodeLine1/Node(Clone)") == null);
            // Record after the played preview counts down its 3 s afresh.
            Assert.Contains("LoadingText: CounterDown", Do("click StartButton", "wait 2.5", "show"));

            Assert.DoesNotContain("scene 0 loaded", Do("click StopButton", "click MenuButton", "wait 0.5"));
            Assert.InRange(Get<Fading>("Mapper").alpha, 0.4f, 0.6f);
            Assert.Contains("scene 0 loaded", Do("wait 0.6"));
            Assert.Equal("Game", Scenes.Root.name);
        }
    }
}
