// The joins between the game's classes and the stand-in (physics, input, audio, files, resources), in the game scene.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EngineTests : PlayerTest
    {
        // Records what the game root's TapGetter reports each frame, as "lane/object phase".
        public class TouchProbe : MonoBehaviour
        {
            public readonly List<string> seen = new List<string>();

            void Update()
            {
                TapGetter getter = Scenes.Root.GetComponent<TapGetter>();
                foreach (var hits in new[] { getter.OnTouchPhase(), getter.OnTouchPhaseContinue(), getter.OnTouchPhaseContinueCancel() })
                    foreach (var hit in hits) seen.Add(hit.Key.transform.parent.name + "/" + hit.Key.name + " " + hit.Value);
            }
        }

        static NodeCreater Creater => Scenes.Root.GetComponent<NodeCreater>();

        [Fact] // A tap note (Timing) or a long note (TimingCon) moved into a lane's Perfect box enters its Perfect list and leaves it when moved out.
        public void NoteThroughPerfectBoxEntersAndLeavesTheList()
        {
            Do("wait 0.1");
            checkTapTime lane = Get<checkTapTime>("NodeLine2/TapPosition");
            foreach ((int type, List<GameObject> perfect) in new[] { (1, lane.Timing["Perfect"]), (16, lane.TimingCon["Perfect"]) })
            {
                GameObject note = Creater.CreateNode(Object.Instantiate(Creater.Node, Host.Find("RawNodeList").transform), 100f, 2, type);
                foreach ((float z, bool inside) in new[] { (5f, false), (1f, true), (0f, true), (-5f, false) })
                {
                    note.transform.localPosition = new Vector3(0, 0.5f, z);
                    Do("wait 0.02");
                    Assert.Equal(inside, perfect.Contains(note));
                }
            }
        }

        [Fact] // A finger on a lane's TapAera raycasts to it: TapGetter reports it as it lands, stays and lifts, once for two fingers.
        public void TouchRaycastsToTheLanesTapAera()
        {
            Do("wait 0.1");
            TouchProbe probe = new GameObject("Probe").AddComponent<TouchProbe>();
            Do("touch NodeLine2/TapAera");
            Assert.Equal(new[] { "NodeLine2/TapAera Began", "NodeLine2/TapAera Ended" }, probe.seen);
            probe.seen.Clear();
            Do("hold NodeLine5/TapAera", "wait 0.05", "release NodeLine5/TapAera");
            Assert.Equal("NodeLine5/TapAera Began", probe.seen.First());
            Assert.Contains("NodeLine5/TapAera Stationary", probe.seen);
            Assert.Equal("NodeLine5/TapAera Ended", probe.seen.Last());

            // Two fingers that land and stay on one lane together: the lane once a frame.
            probe.seen.Clear();
            Vector2 at = Camera.main.WorldToScreenPoint(Host.Find("NodeLine2/TapAera").GetComponent<Collider>().bounds.center);
            foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Stationary })
            {
                Input.SetFrame(new[] { new Touch { fingerId = 7, phase = phase, position = at }, new Touch { fingerId = 8, phase = phase, position = at } },
                    null, false, false, Vector3.zero);
                Engine.Step();
            }
            Input.SetFrame(null, null, false, false, Vector3.zero);
            Assert.Equal(new[] { "NodeLine2/TapAera Began", "NodeLine2/TapAera Stationary" }, probe.seen);
        }

        [Fact] // The game clip plays to its end and stops; Settings leaves state 5 and shows "Clear !!".
        public void GameClipEndsAndTheSongClears()
        {
            Do("wait 0.1");
            Settings settings = Scenes.Root.GetComponent<Settings>();
            AudioSource source = Settings._audiosource;
            source.clip = Resources.Load<AudioClip>("Sounds/9088a");
            settings.curGameState = 5;
            Do("wait 0.05");
            Assert.True(source.isPlaying);
            source.time = source.clip.length - 0.3f;
            Do("wait 0.5");
            Assert.False(source.isPlaying);
            Assert.Equal(0f, source.time);
            Assert.Equal(-1, settings.curGameState);
            Assert.False(Host.Find("MenuGUI/GamePause").activeSelf);
            Do("wait 2.1");
            Assert.Equal("Clear !!", Get<TextMesh>("ComboComment").text);
        }

        [Fact] // CSVwriter.WriteCSV and CSVReader.readCSVbyCustom round-trip rows through persistentDataPath; a rewrite replaces the file.
        public void CsvRoundTripsThroughTheDataFolder()
        {
            Do("wait 0.1");
            CSVwriter writer = Get<CSVwriter>("MenuGUI");
            CSVReader reader = Scenes.Root.GetComponent<CSVReader>();
            var rows = new List<List<string>> {
                new List<string> { "5.25", "1", "0", "0", "0", "0", "16" },
                new List<string> { "9088", "", "S" },
                new List<string> { "9999" } };
            writer.WriteCSV(rows, "RoundTrip");
            Assert.True(File.Exists(Saved("RoundTrip")));
            Assert.Equal(rows, reader.readCSVbyCustom("RoundTrip"));
            var shorter = new List<List<string>> { new List<string> { "9999" } };
            writer.WriteCSV(shorter, "RoundTrip");
            Assert.Equal(shorter, reader.readCSVbyCustom("RoundTrip"));
        }

        [Fact] // Every asset src/ loads is found, charts end in 9999 with notes inside their game clip, and a default chart fills all six lanes.
        public void EveryLoadedResourceIsThere()
        {
            Do("wait 0.1");
            foreach (string name in new[] { "Login", "menuhit", "play", "Pause" })
                Assert.True(Resources.Load<AudioClip>("Sounds/" + name)?.length > 0, name);
            CSVReader reader = Scenes.Root.GetComponent<CSVReader>();
            for (int song = 9088; song <= 9094; song++)
            {
                foreach (string kind in new[] { "a#", "a", "aRAW" })
                {
                    AudioClip clip = Resources.Load("Sounds/" + song + kind) as AudioClip;
                    Assert.True(clip?.length > 0, song + kind);
                    Assert.Equal(song + kind, clip.name);
                }
                Assert.NotNull(Resources.Load<Sprite>("Sprites/" + song + "a#"));
                Assert.NotNull(Resources.Load<Sprite>("Sprites/" + song + "a"));
                List<List<string>> chart = reader.readCSV("Maps/" + song + "a#");
                Assert.Equal("9999", chart.Last()[0]);
                float clipLength = Resources.Load<AudioClip>("Sounds/" + song + "a").length;
                Assert.All(chart.Take(chart.Count - 1), row => Assert.InRange(float.Parse(row[0]), 0f, clipLength));
            }

            StateControl.curBPM = 135;
            Settings.curMapName = "Maps/9088a#";
            Creater.MessageGetter("Create");
            Assert.Equal(7, Settings.NodeCount);
            Assert.Equal(6, Creater.NodeListSetted.Select(n => n.transform.parent.name).Where(n => n.StartsWith("NodeLine")).Distinct().Count());
        }
    }
}
