// The game's jobs, each played through the Player's scene 0 as a user would.
// Chart of song 1 (Maps/9088a#.csv): taps at 5 (lane 1), 6 (lane 3), 7 (lane 5), 8 (lane 2), 11 (lane 6),
// 12 (lane 3), a long note of length 16 (0.8 s) at 9 on lane 4; a note at T is due 7.55 + T s after Play.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class GameJobTests : PlayerTest
    {
        // A judgement count ("Unik", "Good", "Normal", "Miss") or "Score" from the ScoreComment text.
        static int Judged(string label)
        {
            Match m = Regex.Match(Get<TextMesh>("ScoreComment").text, label + @"[^:]*: (\d+)");
            Assert.True(m.Success, "no " + label + " in the ScoreComment");
            return int.Parse(m.Groups[1].Value);
        }

        static T Root<T>() where T : Component
        {
            return Scenes.Root.GetComponent<T>();
        }

        static string Combo()
        {
            return Get<TextMesh>("ComboComment").text;
        }

        static float Lu(int k)
        {
            return Host.Find("FFTVisualizer/LoginFFTcubes/LU" + k).transform.localScale.y;
        }

        // The 14 rows of Score#.csv (7 songs, default then custom chart), song index `song` holding score and rank.
        static void WriteScores(int song, string score, string rank)
        {
            File.WriteAllLines(Saved("Score#"), Enumerable.Range(0, 14).Select(i =>
                (9088 + i % 7) + "," + (i == song ? score + "," + rank : "000000,")));
        }

        // The title screen's GameStart leads to the song selection, ready for input.
        [Fact]
        public void GameStartShowsTheSongSelection()
        {
            string title = Do("show");
            Assert.Contains("[MenuGUI/GameStart]", title);
            Assert.DoesNotContain("MenuGUI/MusicName", title);

            ToSelection();
            string shown = Do("show");
            Assert.Contains("MenuGUI/MusicName: カナリアスキップ", shown);
            Assert.Contains("[MenuGUI/Play]\n", shown);
            Assert.DoesNotContain("[MenuGUI/GameStart]", shown);
            Assert.Equal("9088a#", Settings._audiosource.clip.name);
            Assert.True(Settings._audiosource.isPlaying, "the first song's preview plays");
        }

        // LeftAdd / RightAdd wrap over the 7 songs with name, producer, level, cover, best score, rank and preview.
        [Fact]
        public void LeftAndRightWrapOverTheSevenSongs()
        {
            WriteScores(6, "123456", "B");
            ToSelection();

            string last = Do("click MenuGUI/LeftAdd", "wait 0.1", "show");
            Assert.Contains("MenuGUI/MusicName: 傾き屋根から見た景色", last);
            Assert.Contains("MenuGUI/ProducerName: Sample Artist 7", last);
            Assert.Contains("MenuGUI/SelectIcon/LevelText: LV 8", last);
            Assert.Contains("MenuGUI/SelectIcon/GameScore: Score : 123456", last);
            Assert.Contains("MenuGUI/SelectIcon/RankText: B", last);
            Assert.Equal("9094a#", Get<Image>("MenuGUI/SelectIcon").sprite.name);
            Assert.Equal("9094a#", Settings._audiosource.clip.name);
            Assert.True(Settings._audiosource.isPlaying);

            string first = Do("click MenuGUI/RightAdd", "wait 0.1", "show");
            Assert.Contains("MenuGUI/MusicName: カナリアスキップ", first);
            Assert.Contains("MenuGUI/SelectIcon/GameScore: Score : 000000", first);
            Assert.Equal("9088a#", Settings._audiosource.clip.name);
        }

        // The options panel sets speed, mode, effect, chart, EQ, drop delay and volume; the chart is played with them.
        [Fact]
        public void OptionsChangeWhatIsPlayed()
        {
            File.WriteAllLines(Saved("9088a#1"), new[] { "2.0,1,0,0,0,0,0", "9999" });
            ToSelection();
            const string o = "MenuGUI/Option/OptionAera/";
            Do("click MenuGUI/Option", "wait 0.6");
            Do("click " + o + "SpeedControl/SpeedDown", "wait 0.05");
            Assert.Equal("Speed : 8.0", Get<Text>(o + "SpeedControl").text);
            Do("click " + o + "SpeedControl/SpeedUp", "click " + o + "SpeedControl/SpeedUp", "wait 0.05");
            Assert.Equal("Speed : 1.5", Get<Text>(o + "SpeedControl").text);
            Do("click " + o + "ModeControl/ModeDown");
            Assert.Equal("Mode : AutoPlay", Get<Text>(o + "ModeControl").text);
            Assert.True(Root<Settings>().autoplay);
            Do("click " + o + "ModeControl/ModeUp");
            Assert.False(Root<Settings>().autoplay);
            Do("click " + o + "SpecialControl/EffectDown");
            Assert.Equal("Effect : Fade", Get<Text>(o + "SpecialControl").text);
            Do("click " + o + "SpecialControl/EffectUp", "click " + o + "SpecialControl/EffectUp");
            Assert.Equal("Effect : Mirror", Get<Text>(o + "SpecialControl").text);
            Do("click " + o + "MapControl/MapUp");
            Assert.Equal("Map : Custom", Get<Text>(o + "MapControl").text);
            Do("click " + o + "EQChange");
            Assert.Equal("EQ OFF", Get<Text>(o + "EQChange/Text").text);
            Do("slide " + o + "DelayControl/Slider 25");
            Assert.Equal("DropDelay : 2.5%", Get<Text>(o + "DelayControl").text);
            Do("slide " + o + "VolumeControl/Slider -50");
            float db;
            Assert.True(Get<StateControl>("MenuGUI").MasterMixer.GetFloat("masterVol", out db));
            Assert.Equal(-30f, db);
            Assert.Equal("Volume : 38%", Get<Text>(o + "VolumeControl").text);
            Do("click " + o + "OptionBackButton", "wait 0.6");

            // The custom chart's lane-1 note at 2.0 s comes mirrored on lane 6, delayed by 2.5 %; EQ off hides the ring.
            Do("click MenuGUI/Play", "wait 0.1");
            Assert.Null(Host.Find("NodeLine1/Node(Clone)"));
            Assert.Equal(2.05f, Get<NodeMove>("NodeLine6/Node(Clone)").moveTime, 3);
            Assert.False(Get<MeshMerger>("FFTVisualizer").meshFiltersObj[0].activeSelf);
            Assert.Equal(1.5f, StateControl.NodeSpeedFactor);
        }

        // A chart played by touch: full volume, load %, countdown, judgements, combo, score, misses, a long note held through,
        // on a device whose locale writes decimals with a comma.
        [Fact]
        public void TouchPlayJudgesTapsMissesAndLongNotes()
        {
            CommaDecimalLocale();
            // Play is taken while the title music still fades; the song plays at full volume all the same.
            Do("click MenuGUI/GameStart", "wait 2");
            Assert.Matches(@"MenuGUI/Play/Text: Loading\.\.\.\\n\d+%", Do("click MenuGUI/Play", "wait 2", "show"));
            Assert.Contains("ComboComment: 3\n", Do("wait 2", "show"));
            Assert.Equal(1f, Settings._audiosource.volume);

            Do("wait 8.55", "touch NodeLine1/TapAera");
            Assert.Equal(1, Judged("Unik"));
            // A finger landing on lane 3's TapAera while its tap note is inside the Perfect box.
            Do("wait 0.9667");
            Assert.NotEmpty(Get<checkTapTime>("NodeLine3/TapPosition").Timing["Perfect"]);
            Do("touch NodeLine3/TapAera");
            Assert.Equal(2, Judged("Unik"));
            Assert.Equal(600, Judged("Score"));
            Assert.EndsWith("Combo 2", Combo());

            // Lanes 5 and 2 go by untouched: two misses, the combo broken.
            Do("wait 2.9333");
            Assert.Equal(2, Judged("Miss"));
            Assert.Contains("Miss", Combo());
            Assert.DoesNotContain("Combo", Combo());

            // The long note on lane 4, held through its 0.8 s.
            Do("hold NodeLine4/TapAera", "wait 0.9", "release NodeLine4/TapAera");
            Assert.Equal(3, Judged("Unik"));
            Assert.Equal(2, Judged("Miss"));
            Assert.True(Judged("Score") > 900 + 300 * 10, "the held note's ticks score");
        }

        // AutoPlay plays the whole chart by itself, all Unik, rank S, without keeping a best score.
        [Fact]
        public void AutoPlayPlaysByItself()
        {
            ToSelection();
            OptionsThen("ModeControl/ModeUp");
            Do("click MenuGUI/Play", "wait 12.7");
            Assert.StartsWith("<color=\"#FEFB58B4\">AutoPlay</color>", Combo());
            Assert.Equal(1, Judged("Unik"));

            string result = Do("wait 15", "show");
            Assert.Contains("ComboComment: Result", result);
            Assert.Equal(7, Judged("Unik"));
            Assert.Equal(0, Judged("Miss"));
            Assert.Contains("Rank\t\t : S", Get<TextMesh>("ScoreComment").text);
            Assert.StartsWith("9088,000000,", File.ReadAllLines(Saved("Score#"))[0]);
        }

        // The result screen: Clear, the rank, the best score kept in Score#.csv and shown on the selection.
        [Fact]
        public void ResultRanksAndKeepsTheBestScore()
        {
            // A custom chart (its score goes to row 7): three taps played Unik, the long note lifted early, a miss: 75.25 %, B.
            File.WriteAllLines(Saved("9088a#1"), new[] { "5.0,1,0,0,0,0,0", "6.0,0,0,1,0,0,0", "7.0,0,0,0,0,1,0", "9.0,0,0,0,16,0,0", "9999" });
            ToSelection();
            OptionsThen("MapControl/MapUp");
            Do("click MenuGUI/Play", "wait 12.55", "touch NodeLine1/TapAera", "wait 0.9667", "touch NodeLine3/TapAera",
                "wait 0.9667", "touch NodeLine5/TapAera", "wait 1.9667", "hold NodeLine4/TapAera", "wait 0.3");
            Do("release NodeLine4/TapAera");
            int score = Judged("Score");
            Assert.True(score > 900);
            Assert.Equal(3, Judged("Unik"));
            Assert.Equal(1, Judged("Miss"));

            Assert.Contains("ComboComment: Clear !!", Do("wait 7", "show"));
            Assert.Contains("ComboComment: Result", Do("wait 3", "show"));
            Assert.EndsWith("Score\t\t : " + score + "\nRank\t\t : B", Get<TextMesh>("ScoreComment").text);
            string[] rows = File.ReadAllLines(Saved("Score#"));
            Assert.Equal(14, rows.Length);
            Assert.Equal("9088," + score + ",B", rows[7]);
            Assert.Equal("9088,000000,", rows[0]);

            string menu = Do("click MenuGUI/BackToMenu", "wait 2", "show");
            Assert.Contains("MenuGUI/SelectIcon/GameScore: Score : " + score, menu);
            Assert.Contains("MenuGUI/SelectIcon/RankText: B", menu);
        }

        // Pause / continue / restart / back to menu, and losing focus pauses.
        [Fact]
        public void PauseContinueRestartAndBack()
        {
            ToSelection();
            // Paused 0.5 s before lane 1's note: the note stops with the music.
            Do("click MenuGUI/Play", "wait 12.05", "click MenuGUI/GamePause", "wait 0.1");
            Transform note = Host.Find("NodeLine1/Node(Clone)").transform;
            Vector3 at = note.localPosition;
            float clip = Settings._audiosource.time;
            string paused = Do("wait 1", "show");
            Assert.Contains("MenuGUI/PauseText: Pause", paused);
            Assert.Contains("[MenuGUI/Continue]", paused);
            Assert.Equal(at.z, note.localPosition.z);
            Assert.Equal(clip, Settings._audiosource.time);

            // The countdown's 4 s, then the note's last 0.5 s.
            Do("click MenuGUI/Continue", "wait 4.52", "touch NodeLine1/TapAera");
            Assert.Equal(1, Judged("Unik"));
            Assert.Equal(0, Judged("Miss"));

            // Losing focus while lane 3's note is inside its judging boxes.
            Do("wait 0.9", "focus off");
            Assert.NotEmpty(Get<checkTapTime>("NodeLine3/TapPosition").Timing["Perfect"]);
            Assert.Contains("[MenuGUI/ReStart]", Do("wait 0.2", "show"));

            Do("click MenuGUI/ReStart");
            for (int i = 1; i <= 6; i++)
            {
                checkTapTime lane = Get<checkTapTime>("NodeLine" + i + "/TapPosition");
                Assert.All(lane.Timing.Values.Concat(lane.TimingCon.Values), Assert.Empty);
            }
            // From the top: the countdown, then lane 1's note at 5 s, counted from zero again.
            Assert.Contains("ComboComment: 3\n", Do("wait 0.5", "show"));
            Do("wait 8.55", "touch NodeLine1/TapAera");
            Assert.Equal(1, Judged("Unik"));

            Do("click MenuGUI/GamePause", "wait 0.1");
            Assert.Contains("MenuGUI/MusicName: カナリアスキップ", Do("click MenuGUI/BackToMenu", "wait 2", "show"));
        }

        // Escape opens the quit dialog; Stay closes it and gives the selection back; Quit ends the application.
        [Fact]
        public void QuitDialogStaysOrQuits()
        {
            ToSelection();
            string dialog = Do("key escape", "wait 0.4", "show");
            Assert.Contains("[MenuGUI/GameQuit/QuitButton]\n", dialog);
            Assert.Contains("[MenuGUI/Play] (off)", dialog);

            string back = Do("click MenuGUI/GameQuit/StayButton", "wait 0.4", "show");
            Assert.DoesNotContain("[MenuGUI/GameQuit", back);
            Assert.Contains("[MenuGUI/Play]\n", back);

            Assert.Contains("Application.Quit", Do("key escape", "wait 0.4", "click MenuGUI/GameQuit/QuitButton"));
            Assert.True(host.Quit);
        }

        // EditingMode fades the screen and loads the editor (scene 1) after one second, not before; the editor keeps
        // the chart's own lanes, and Gamemode brings the game back with the options its panel shows.
        [Fact]
        public void EditingModeFadesToTheEditorAndBack()
        {
            File.WriteAllLines(Saved("9088a#1"), new[] { "2.0,1,0,0,0,0,0", "9999" });
            ToSelection();
            OptionsThen("SpecialControl/EffectUp", "MapControl/MapUp");
            Fading fading = Root<Fading>();
            Assert.Equal(0f, fading.alpha);
            string during = Do("click MenuGUI/EditingMode", "wait 0.5");
            Assert.InRange(fading.alpha, 0.4f, 0.6f);
            during += Do("wait 0.4");
            Assert.DoesNotContain("scene 1 loaded", during);
            Assert.Equal("Game", Scenes.Root.name);
            Assert.True(fading.alpha > 0.85f);

            Assert.Contains("scene 1 loaded", Do("wait 0.2"));
            Assert.Equal("Editor", Scenes.Root.name);

            // Mirror is the game's: the editor builds the custom chart's lane-1 note on lane 1.
            Do("click PreviewButton", "wait 2.1");
            Assert.Equal(1, Get<NodeMoveEdit>("NodeLine1/Node(Clone)").curNodeLine);

            // Back in the game the panel starts at Effect None and Map Default, and those are played:
            // the default chart's lane-1 note at 5 s is on lane 1.
            Do("click MenuButton", "wait 0.05", "click MenuButton", "wait 1.2");
            ToSelection();
            Do("click MenuGUI/Play", "wait 0.1");
            Assert.Equal("Maps/9088a#", Settings.curMapName);
            Assert.Equal(5f, Get<NodeMove>("NodeLine1/Node(Clone)").moveTime);
        }

        // The login bars and the spectrum ring (merged by MeshMerger) follow the music, at rest on silence; MeshMerger
        // merges big meshes and meshes without normals or UVs whole.
        [Fact]
        public void SpectrumRingAndLoginBarsFollowTheMusic()
        {
            // A 312.5 Hz sine at 8000 Hz lands in bin 20 of the 512-point spectrum, so in the first band only.
            const int rate = 8000, bin = 20;
            Func<float, AudioClip> tone = silence => AudioClip.Create("9088a", Enumerable.Range(0, 14 * rate)
                .Select(i => i < silence * rate ? 0f : (float)Math.Sin(2 * Math.PI * bin * rate / 512.0 * i / rate)).ToArray(), rate);

            // The title's silent Login placeholder, then the tone in its place.
            Do("wait 0.5");
            Assert.Equal(0.01f, Lu(1), 4);
            Settings._audiosource.clip = tone(0);
            Do("wait 0.3");
            Assert.True(Lu(1) > 0.012f, "LU1 " + Lu(1));
            Assert.Equal(0.01f, Lu(3), 3);
            Assert.Equal(Lu(1), Host.Find("FFTVisualizer/LoginFFTcubes/RD1").transform.localScale.y);

            // A chart played with EQ on: one silent second, then the tone.
            ToSelection();
            Do("click MenuGUI/Play", "wait 5");
            Settings._audiosource.clip = tone(1);
            Do("wait 3.1");
            Assert.Equal(5, Root<Settings>().curGameState);
            Func<int, float> ring = i => Host.Find("FFTVisualizer/SampleCube" + i).transform.localScale.z;
            Assert.All(Enumerable.Range(0, 256), i => Assert.Equal(2f, ring(i)));

            Do("wait 1");
            int peak = Enumerable.Range(0, 128).OrderByDescending(ring).First();
            Assert.Equal(bin, peak);
            Assert.True(ring(bin) > 10f, "cube " + ring(bin));
            Assert.Equal(ring(bin), ring(128 + bin));
            MeshMerger merger = Get<MeshMerger>("FFTVisualizer");
            SkinnedMeshRenderer merged = merger.meshFiltersObj[0].GetComponent<SkinnedMeshRenderer>();
            Assert.Equal(ring(bin), merged.bones[bin].localScale.z);

            // Merged past 65535 vertices, after a source without normals or UVs: every triangle, normal and UV in place.
            merger.MeshComBine(new[] { Source(3, false), Source(40000, true), Source(40000, true) }, 3, "512Cube", 1);
            Mesh big = merger.meshFiltersObj[1].GetComponent<SkinnedMeshRenderer>().sharedMesh;
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 40002, 40003, 40004, 80002 }, big.triangles);
            Assert.Equal(new[] { 0f, 1f, 1f }, new[] { 2, 3, 80002 }.Select(i => big.normals[i].y));
            Assert.Equal(new[] { 0f, 1f, 1f }, new[] { 2, 3, 80002 }.Select(i => big.uv[i].x));
        }

        // A tagged mesh of that many vertices, its normals and UVs all up and one if it has them, one triangle to its last vertex.
        static GameObject Source(int vertices, bool attributes)
        {
            GameObject go = new GameObject("Source");
            go.tag = "512Cube";
            Mesh mesh = new Mesh();
            mesh.vertices = new Vector3[vertices];
            if (attributes)
            {
                mesh.normals = Enumerable.Repeat(Vector3.up, vertices).ToArray();
                mesh.uv = Enumerable.Repeat(Vector2.one, vertices).ToArray();
            }
            mesh.triangles = new[] { 0, 1, vertices - 1 };
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>();
            return go;
        }
    }
}
