// The rules the game's jobs rest on, through the game's own classes in the Player's game scene.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameRuleTests : PlayerTest
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        static Settings Settings => Scenes.Root.GetComponent<Settings>();
        static NodeCreater Creater => Scenes.Root.GetComponent<NodeCreater>();
        static StateControl State => Get<StateControl>("MenuGUI");

        // The judgement counts: [Miss, Normal, Good, Unik].
        static int[] Counts() => (int[])typeof(Settings).GetField("commentCount", Private).GetValue(Settings);

        // A tap note made by NodeCreater on the lane, far from its time unless it is sent off.
        static GameObject Note(int lane)
        {
            GameObject raw = UnityEngine.Object.Instantiate(Creater.Node, Host.Find("RawNodeList").transform);
            return Creater.CreateNode(raw, 100f, lane, 1);
        }

        // The notes under a lane object.
        static NodeMove[] NotesOn(string lane)
        {
            Transform t = Host.Find(lane).transform;
            return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).GetComponent<NodeMove>()).Where(m => m != null).ToArray();
        }

        // Sends the note down its lane: 0.5 s to the tap line, then 0.2 s on to MissPosition.
        static void Launch(GameObject note)
        {
            Creater.GO = true;
            note.GetComponent<NodeMove>().factor = 2f;
            note.GetComponent<NodeMove>().Go = true;
        }

        [Fact] // A tap takes the best box the note is in: Perfect (Unik), then Good, Normal, Miss; an empty lane judges nothing.
        public void TapTakesTheBestBoxTheNoteIsIn()
        {
            Do("wait 0.1");
            checkTapTime lane = Get<checkTapTime>("NodeLine1/TapPosition");
            lane.Tap();
            Assert.Equal(new[] { 0, 0, 0, 0 }, Counts());
            // Note centre (z from TapPosition) -> count index: in all four boxes, Good/Normal/Miss, Normal/Miss, Miss only.
            foreach ((float z, int judged) in new[] { (0.5f, 3), (2.25f, 2), (2.75f, 1), (3.25f, 0) })
            {
                GameObject note = Note(1);
                note.transform.localPosition = new Vector3(0, 0.5f, z);
                Do("wait 0.02");
                Assert.Contains(note, lane.Timing["Miss"]);
                int before = Counts()[judged];
                lane.Tap();
                Assert.Equal(before + 1, Counts()[judged]);
                Assert.False(note.activeSelf);
                Assert.All(lane.Timing.Values, list => Assert.Empty(list));
            }
            Assert.Equal(new[] { 1, 1, 1, 1 }, Counts());
        }

        [Fact] // TapHome: the left mouse button pressed on a lane's TapAera taps that lane, and no other.
        public void MousePressTapsTheLaneUnderIt()
        {
            Do("wait 0.1");
            GameObject note = Note(4);
            note.transform.localPosition = new Vector3(0, 0.5f, 0.5f);
            Do("wait 0.02");
            foreach (int lane in new[] { 3, 4 })
            {
                Collider aera = Host.Find("NodeLine" + lane + "/TapAera").GetComponent<Collider>();
                Input.SetFrame(null, null, true, true, Camera.main.WorldToScreenPoint(aera.bounds.center));
                Engine.Step();
                Assert.Equal(lane == 4, !note.activeSelf);
            }
            Input.SetFrame(null, null, false, false, Vector3.zero);
            Assert.Equal(new[] { 0, 0, 0, 1 }, Counts());
        }

        [Fact] // A tap note nobody taps passes the boxes and counts exactly one Miss at MissAera, then leaves.
        public void MissedNoteCountsOneMiss()
        {
            Do("wait 0.1");
            GameObject note = Note(2);
            Launch(note);
            Do("wait 1");
            Assert.Equal(new[] { 1, 0, 0, 0 }, Counts());
            Assert.False(note.activeSelf);
            Do("wait 0.5");
            Assert.Equal(new[] { 1, 0, 0, 0 }, Counts());
            Assert.All(Get<checkTapTime>("NodeLine2/TapPosition").Timing.Values, list => Assert.Empty(list));
        }

        [Fact] // AutoPlay judges a note Unik at the tap line by itself; the timing boxes never collect it.
        public void AutoPlayJudgesWithoutTheBoxes()
        {
            Do("wait 0.1");
            State.LineModeChange(true);
            Assert.True(Settings.autoplay);
            checkTapTime lane = Get<checkTapTime>("NodeLine3/TapPosition");
            GameObject note = Note(3);
            Launch(note);
            for (int frame = 0; frame < 60; frame++)
            {
                Do("wait 0.0167");
                Assert.All(lane.Timing.Values, list => Assert.Empty(list));
            }
            Assert.Equal(new[] { 0, 0, 0, 1 }, Counts());
            Assert.False(note.activeSelf);
        }

        [Fact] // The result's rank: 95 and up S, from 85 A, from 75 B, from 60 C, below D.
        public void RankFollowsTheGradeBounds()
        {
            Do("wait 0.1");
            float[] percent = (float[])typeof(Settings).GetField("RanKSocreCount", Private).GetValue(Settings);
            TextMesh result = Get<TextMesh>("ScoreComment");
            foreach ((float p, string rank) in new[] { (100f, "S"), (95f, "S"), (94.9f, "A"), (85f, "A"), (84.9f, "B"),
                (75f, "B"), (74.9f, "C"), (60f, "C"), (59.9f, "D"), (0f, "D") })
            {
                percent[4] = p;
                Settings.MessageGetter("Score");
                Assert.EndsWith("Rank\t\t : " + rank, result.text);
            }
        }

        [Fact] // Score#.csv: 14 rows (7 songs, then custom charts at song + 7); a row changes only for a higher non-AutoPlay score.
        public void ScoreFileKeepsTheBestInTheSongsRow()
        {
            ToSelection();
            Do("click MenuGUI/RightAdd", "wait 0.1", "click MenuGUI/RightAdd", "wait 0.1", "click MenuGUI/RightAdd", "wait 0.1");
            Assert.Equal(3, Settings.curSelectAudioNum);
            File.WriteAllText(Saved("9091a#1"), "5.0,1,0,0,0,0,0\n9999\n");
            OptionsThen("MapControl/MapUp");
            Func<int, string> row = i => File.ReadAllLines(Saved("Score#"))[i];

            State.scoreCheck(5000, "B");
            Assert.Equal(14, File.ReadAllLines(Saved("Score#")).Length);
            Assert.Equal("9091,5000,B", row(10));
            Assert.Equal("9091,000000,", row(3));
            Assert.Equal("9088,000000,", row(0));
            State.scoreCheck(4000, "C");
            Assert.Equal("9091,5000,B", row(10));
            State.LineModeChange(true);
            State.scoreCheck(9000, "S");
            Assert.Equal("9091,5000,B", row(10));
            State.LineModeChange(false);
            State.scoreCheck(6000, "A");
            Assert.Equal("9091,6000,A", row(10));

            State.MapControl(false);
            State.scoreCheck(3000, "C");
            Assert.Equal("9091,3000,C", row(3));
            Assert.Equal("9091,6000,A", row(10));
        }

        [Fact] // Options: speed and the mode/effect choices wrap; Custom needs its file; volume pieces; Mirror and drop delay shape the notes.
        public void OptionsWrapAndShapeThePlay()
        {
            ToSelection();
            string o = "click MenuGUI/Option/OptionAera/";
            Do("click MenuGUI/Option", "wait 0.6");
            for (int i = 0; i < 14; i++) Do(o + "SpeedControl/SpeedUp");
            Assert.Equal(8f, StateControl.NodeSpeedFactor);
            Do(o + "SpeedControl/SpeedUp");
            Assert.Equal(1f, StateControl.NodeSpeedFactor);
            Do(o + "SpeedControl/SpeedDown");
            Assert.Equal(8f, StateControl.NodeSpeedFactor);
            Do(o + "SpeedControl/SpeedDown");
            Assert.Equal(7.5f, StateControl.NodeSpeedFactor);

            Do(o + "ModeControl/ModeDown");
            Assert.True(Settings.autoplay);
            Assert.Equal("Mode : AutoPlay", Get<UnityEngine.UI.Text>("MenuGUI/Option/OptionAera/ModeControl").text);
            Do(o + "ModeControl/ModeUp");
            Assert.False(Settings.autoplay);
            Do(o + "SpecialControl/EffectDown");
            Assert.Equal("Effect : Fade", Get<UnityEngine.UI.Text>("MenuGUI/Option/OptionAera/SpecialControl").text);
            Assert.True(Creater.NodeEffectFade);
            Do(o + "SpecialControl/EffectUp", o + "SpecialControl/EffectUp");
            Assert.Equal("Effect : Mirror", Get<UnityEngine.UI.Text>("MenuGUI/Option/OptionAera/SpecialControl").text);
            Assert.False(Creater.NodeEffectFade);

            UnityEngine.UI.Text map = Get<UnityEngine.UI.Text>("MenuGUI/Option/OptionAera/MapControl");
            Do(o + "MapControl/MapUp");
            Assert.Equal("Map : Default", map.text);
            Assert.Equal(string.Empty, StateControl.MapCount);
            File.WriteAllText(Saved("9088a#1"), "5.0,1,0,0,0,0,0\n9999\n");
            Do(o + "MapControl/MapUp");
            Assert.Equal("Map : Custom", map.text);
            Assert.Equal("1", StateControl.MapCount);

            string volume = "slide MenuGUI/Option/OptionAera/VolumeControl/Slider ";
            foreach ((int slider, float dB) in new[] { (-20, -10f), (-50, -30f), (-70, -60f) })
            {
                Do(volume + slider);
                Assert.True(State.MasterMixer.GetFloat("masterVol", out float value));
                Assert.Equal(dB, value);
            }
            Do("slide MenuGUI/Option/OptionAera/DelayControl/Slider 50");
            Assert.Equal(50, StateControl.DropDelayFactor);
            Do(o + "OptionBackButton", "wait 0.6", "click MenuGUI/Play");

            // The custom chart's one lane-1 note, mirrored to lane 6, due 5 % later.
            Assert.Empty(NotesOn("NodeLine1"));
            NodeMove note = Assert.Single(NotesOn("NodeLine6"));
            Assert.Equal(5.0f * 1.05f, note.moveTime, 4);
        }

        [Fact] // A tone's energy lands in its frequency band: bins 0-84, 85-169, 170-254 of the 512-point spectrum.
        public void ToneLandsInItsSpectrumBand()
        {
            Do("wait 0.1");
            const int rate = 51200; // bin k is k * 100 Hz
            // Bin 170 is band 2's first bin; the window spreads a tone over about +-4 bins, hence the 10 % margin.
            foreach ((int bin, int band) in new[] { (40, 0), (80, 0), (90, 1), (120, 1), (160, 1), (170, 2), (180, 2), (240, 2) })
            {
                float[] data = new float[rate];
                for (int i = 0; i < rate; i++) data[i] = 0.5f * (float)Math.Sin(2 * Math.PI * bin * 100.0 * i / rate);
                Settings._audiosource.clip = AudioClip.Create("tone" + bin, data, rate);
                Do("wait 0.05");
                float[] bands = Settings.freBandFFTdata;
                Assert.True(bands[band] > 0.1f, "bin " + bin + ": band " + band + " = " + bands[band]);
                for (int other = 0; other < 3; other++)
                    if (other != band) Assert.True(bands[other] < bands[band] * 0.1f, "bin " + bin + ": band " + other + " = " + bands[other]);
            }
        }
    }
}
