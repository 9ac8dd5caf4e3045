// The small components that scenes place, each on an object of its own in the running game scene.
using System.Collections.Generic;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Every test first waits 0.1 s through Do, builds its own objects by hand, and then advances
    /// game time with further Do("wait ...") calls before checking state.
    /// </summary>
    public class ComponentTests : PlayerTest
    {
        // Hears the messages TouchMessager sends upward.
        public class MessageRecorder : MonoBehaviour
        {
            /// <summary>
            /// One entry per MessageGetter call, in arrival order, so tests can compare the whole
            /// list.
            /// </summary>
            public readonly List<string> heard = new List<string>();

            /// <summary>
            /// The method name is what matters: a message sent up the hierarchy to MessageGetter
            /// reaches every recorder on the way.
            /// </summary>
            public void MessageGetter(string message) { heard.Add(message); }
        }

        /// <summary>
        /// Sets only vertices, since the colour tests read back one colour per vertex and need
        /// nothing else from the mesh.
        /// </summary>
        static Mesh MeshOf(params Vector3[] vertices)
        {
            Mesh mesh = new Mesh();
            mesh.vertices = vertices;
            return mesh;
        }

        /// <summary>
        /// The MeshFilter and MeshRenderer are added before T, so both already exist when T is
        /// added.
        /// </summary>
        static GameObject Painted<T>(Vector3 position, Mesh mesh) where T : Component
        {
            GameObject go = new GameObject(typeof(T).Name);
            go.transform.position = position;
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>();
            go.AddComponent<T>();
            return go;
        }

        /// <summary>
        /// Reads the filter's mesh, the one the component under test paints.
        /// </summary>
        static Color[] Colors(GameObject go) => go.GetComponent<MeshFilter>().mesh.colors;

        [Fact] // ColorChanger: one colour on every vertex, cycling in time, phased by the object's distance from the origin.
        public void ColorChangerCyclesOneColourByDistance()
        {
            Do("wait 0.1");
            Mesh mesh = MeshOf(new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 2, 0));
            // a at (3, 0, 4) and b at (0, 5, 0) both lie 5 from the origin, while c sits at
            // distance 0, so a and b must match and c must not.
            GameObject a = Painted<ColorChanger>(new Vector3(3, 0, 4), mesh);
            GameObject b = Painted<ColorChanger>(new Vector3(0, 5, 0), mesh);
            GameObject c = Painted<ColorChanger>(new Vector3(0, 0, 0), mesh);
            Do("wait 0.5");
            Color first = Colors(a)[0];
            Assert.All(Colors(a), color => Assert.Equal(first, color));
            Assert.Equal(first, Colors(b)[0]);
            Assert.NotEqual(first, Colors(c)[0]);
            // Another 0.5 s on, the same vertex must show a new colour, which proves the colour
            // moves with time.
            Do("wait 0.5");
            Assert.NotEqual(first, Colors(a)[0]);
        }

        [Fact] // ColorChangerVertex: each vertex cycles by its own distance from the mesh origin, wherever the object is.
        public void ColorChangerVertexPhasesEachVertex()
        {
            Do("wait 0.1");
            // Vertex distances from the mesh origin are 0, 1, 1 and 3, so vertices 1 and 2 must
            // share a colour and differ from vertices 0 and 3.
            Mesh mesh = MeshOf(new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(0, 0, 3));
            GameObject near = Painted<ColorChangerVertex>(new Vector3(0, 0, 0), mesh);
            GameObject far = Painted<ColorChangerVertex>(new Vector3(50, 0, 0), mesh);
            Do("wait 0.5");
            Color[] colors = Colors(near);
            Assert.Equal(colors[1], colors[2]);
            Assert.NotEqual(colors[0], colors[1]);
            Assert.NotEqual(colors[1], colors[3]);
            // far sits 50 units away yet must match near vertex for vertex, so the object's
            // position plays no part.
            Assert.Equal(colors, Colors(far));
            Do("wait 0.5");
            Assert.NotEqual(colors[0], Colors(near)[0]);
        }

        [Fact] // Floating wanders but stays within a fifth of its start coordinates; a zero coordinate stays put.
        public void FloatingStaysWithinItsBounds()
        {
            Do("wait 0.1");
            // A fixed seed makes the wander the same on every run.
            Random.InitState(7);
            GameObject go = new GameObject("Floating");
            go.transform.position = new Vector3(10, 5, 0);
            go.AddComponent<Floating>();
            GameObject pinned = new GameObject("Pinned");
            pinned.transform.position = new Vector3(0, 5, 0);
            pinned.AddComponent<Floating>();
            var xs = new HashSet<float>();
            // 180 frames of 0.0167 s cover about 3 s of wandering.
            for (int frame = 0; frame < 180; frame++)
            {
                Do("wait 0.0167");
                Vector3 p = go.transform.position;
                // A fifth of the start (10, 5) gives 10 ± 2 and 5 ± 1, hence 8..12 and 4..6.
                Assert.InRange(p.x, 8f, 12f);
                Assert.InRange(p.y, 4f, 6f);
                // pinned starts at x = 0, and a fifth of 0 is 0, so x may never leave 0.
                Assert.Equal(0f, pinned.transform.position.x);
                xs.Add(p.x);
            }
            // More than five distinct x values rule out an object that never moved or moved only
            // once.
            Assert.True(xs.Count > 5, "it moved " + xs.Count + " times");
        }

        [Fact] // LineMove reaches its target in initTime; a BPMTarget trigger puts it back at InitPos and it runs again in moveTime.
        public void LineMoveReachesTargetAndRestartsOnBeat()
        {
            Do("wait 0.1");
            GameObject target = new GameObject("Target");
            target.transform.position = new Vector3(0, 0, 10);
            GameObject beat = new GameObject("Beat");
            beat.tag = "BPMTarget";
            // Placed far off at y = 100 so the trigger does not touch the marker until the test
            // moves it.
            beat.transform.position = new Vector3(0, 100, 0);
            beat.AddComponent<BoxCollider>().isTrigger = true;
            GameObject marker = new GameObject("Marker");
            // The marker needs a collider of its own to meet the trigger.
            marker.AddComponent<BoxCollider>();
            LineMove move = marker.AddComponent<LineMove>();
            move.Target = target;
            move.initTime = 1f;
            move.moveTime = 0.5f;
            move.InitPos = new Vector3(0, 0, 0);
            move.GO = true;

            Do("wait 0.5");
            // Halfway through the 1 s initTime the marker should be near z = 5 on the way from 0
            // to 10.
            Assert.InRange(marker.transform.position.z, 4f, 5.5f);
            Do("wait 0.6");
            // At 1.1 s, past initTime, the marker must sit exactly on the target's z of 10.
            Assert.Equal(10f, marker.transform.position.z);
            // Moving the trigger onto the marker's spot at (0, 0, 10) makes them overlap on the
            // next frame.
            beat.transform.position = new Vector3(0, 0, 10);
            Do("wait 0.0167");
            Assert.True(move.Hit);
            Assert.Equal(0f, marker.transform.position.z);
            // Moved away again so the trigger does not fire a second time during the rerun.
            beat.transform.position = new Vector3(0, 100, 0);
            Do("wait 0.25");
            // 0.25 s is half of moveTime 0.5, so the marker is again near z = 5.
            Assert.InRange(marker.transform.position.z, 4f, 5.5f);
            Do("wait 0.3");
            Assert.Equal(10f, marker.transform.position.z);
        }

        [Fact] // CommentMesh grows and fades its text, restarts on new text, and hides itself when faded out.
        public void CommentMeshGrowsFadesAndHides()
        {
            Do("wait 0.1");
            GameObject go = new GameObject("Comment");
            TextMesh text = go.AddComponent<TextMesh>();
            CommentMesh comment = go.AddComponent<CommentMesh>();
            comment.mesh = true;
            comment.destoryTime = 1f;
            comment.targetSize = 1.3f;
            text.text = "Unik!!";
            Do("wait 0.5");
            // Half of destoryTime 1: the size is partway from 1 toward targetSize 1.3 (1.15 at the
            // midpoint), and alpha near 0.4, half of the 0.8 it restarts at.
            Assert.InRange(text.characterSize, 1.1f, 1.2f);
            Assert.InRange(text.color.a, 0.35f, 0.45f);
            text.text = "Good!";
            Do("wait 0.0167");
            // New text restarts the effect at size 1 and alpha 0.8.
            Assert.Equal(1f, text.characterSize);
            Assert.Equal(0.8f, text.color.a, 3);
            // 0.9 s after the restart is still short of destoryTime, so the object stays active;
            // 1.1 s is past it and the object hides.
            Do("wait 0.9");
            Assert.True(go.activeSelf);
            Do("wait 0.2");
            Assert.False(go.activeSelf);
        }

        [Fact] // Set60Fps sets the target frame rate to 60 when it starts.
        public void Set60FpsSetsTheFrameRate()
        {
            // targetFrameRate is global, so the test saves it and puts it back in finally to leave
            // other tests unaffected.
            int before = Application.targetFrameRate;
            try
            {
                Do("wait 0.1");
                // Lowered to 30 first so the 60 check cannot pass on a value left from earlier.
                Application.targetFrameRate = 30;
                new GameObject("Fps").AddComponent<Set60Fps>();
                Do("wait 0.1");
                Assert.Equal(60, Application.targetFrameRate);
            }
            finally
            {
                Application.targetFrameRate = before;
            }
        }

        [Fact] // DontDestory fades, loads the editor, survives the change and hides its Feeld.
        public void DontDestorySurvivesTheSceneChange()
        {
            Do("wait 0.1");
            GameObject keeper = new GameObject("EditEvent");
            Fading fading = keeper.AddComponent<Fading>();
            DontDestory dont = keeper.AddComponent<DontDestory>();
            GameObject feeld = new GameObject("Feeld");
            feeld.transform.SetParent(keeper.transform, false);
            // A short wait lets the new components run before the message arrives.
            Do("wait 0.05");
            dont.MessaGetter("EditingMode");
            // Do's output must not report the load within 0.9 s but must by 1.1 s, so the load
            // comes about 1 s after the message.
            Assert.DoesNotContain("scene 1 loaded", Do("wait 0.9"));
            Assert.Contains("scene 1 loaded", Do("wait 0.2"));
            // Scene 1 is the one whose root is named Editor.
            Assert.Equal("Editor", Scenes.Root.name);
            // Checks that the keeper object survived the scene load.
            Assert.True(keeper != null);
            // The fade must still be near full right after the load.
            Assert.True(fading.alpha > 0.95f);
            Assert.False(feeld.activeSelf);
        }

        [Fact] // TouchMessager sends its object's name to MessageGetter up the hierarchy, only while touchAble.
        public void TouchMessagerSendsItsNameUpward()
        {
            Do("wait 0.1");
            GameObject top = new GameObject("Top");
            MessageRecorder topHears = top.AddComponent<MessageRecorder>();
            GameObject middle = new GameObject("Middle");
            middle.transform.SetParent(top.transform, false);
            MessageRecorder middleHears = middle.AddComponent<MessageRecorder>();
            GameObject button = new GameObject("Play");
            button.transform.SetParent(middle.transform, false);
            TouchMessager messager = button.AddComponent<TouchMessager>();
            // The button's name, Play, must reach both the parent and the grandparent recorder.
            messager.send();
            Assert.Equal(new[] { "Play" }, middleHears.heard);
            Assert.Equal(new[] { "Play" }, topHears.heard);
            // With touchAble off, send must add nothing, so top still holds a single entry.
            messager.touchAble = false;
            messager.send();
            Assert.Single(topHears.heard);
        }
    }
}
