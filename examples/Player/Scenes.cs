// The host example's scenes: builds, as Unity would load them from the game's scene files, scene 0 (the game,
// root "Game") and scene 1 (the chart editor, root "Editor") with their objects, components and inspector references.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Scenes builds both scenes in code. Register gives Engine the two builders, and each builder
    /// clears OnSelect, makes an inactive Prefabs root for templates, then makes the scene root and
    /// stores it in Root. Host.Find and Host.Show walk Root by child names, so the names given here
    /// are the paths the host's commands use. For example,
    /// "MenuGUI/Option/OptionAera/SpeedControl/SpeedUp" reaches the speed-up button.
    /// </summary>
    public static class Scenes
    {
        // Lanes lie side by side along x; the camera looks down from above, so screen x is world x and screen y is world z.
        const float LaneGap = 1.5f;

        // The root of the scene built last.
        public static GameObject Root { get; private set; }

        // What selecting an InputField does (Unity's select event); the host's type command fires it.
        public static readonly Dictionary<GameObject, Action> OnSelect = new Dictionary<GameObject, Action>();

        public static void Register()
        {
            // Index 0 is the game and index 1 is the editor; Program picks 1 when given the editor
            // argument.
            Engine.RegisterScene(0, BuildGame);
            Engine.RegisterScene(1, BuildEditor);
        }

        public static void BuildGame()
        {
            // OnSelect is static and keyed by objects of the previous scene, so it must be
            // emptied. The game scene adds no handlers, so there the host's type command fires no
            // select.
            OnSelect.Clear();
            // Templates are built first so the scene's components can reference them: creater.Node
            // and samples.sampleCubePrefab.
            GameObject prefabs = Prefabs();
            GameObject note = Note(prefabs, typeof(NodeMove));
            GameObject cube = SampleCube(prefabs);
            GameObject merged = Obj("MergedMesh", prefabs.transform);
            merged.AddComponent<SkinnedMeshRenderer>();

            GameObject game = Obj("Game", null);
            // Root is set as soon as the root object exists. From then on, Host.Find resolves
            // paths against this scene.
            Root = game;
            Settings settings = game.AddComponent<Settings>();
            NodeCreater creater = game.AddComponent<NodeCreater>();
            game.AddComponent<CSVReader>();
            game.AddComponent<AudioSource>();
            game.AddComponent<Fading>();
            game.AddComponent<TapGetter>();
            creater.Node = note;
            // tapHome is the TapHome component added to the same Game object, not a separate
            // object.
            creater.tapHome = game.AddComponent<TapHome>();

            // The camera sits 30 above the lane plane and is shifted to z = 5; MainCamera turns it
            // to look straight down.
            MainCamera(game, new Vector3(0, 30, 5));
            // Lane i sits at x = (i - 3.5) * 1.5, so lanes 1..6 run from -3.75 to 3.75, centred on
            // x = 0.
            for (int i = 1; i <= 6; i++) GameLane(game, i);
            Obj("RawNodeList", game.transform, new Vector3(0, -50, 0));

            GameObject combo = Obj("ComboComment", game.transform, new Vector3(0, -4, 20));
            combo.AddComponent<TextMesh>();
            combo.AddComponent<CommentMesh>();
            GameObject score = Obj("ScoreComment", game.transform, new Vector3(0, 4, 20));
            score.AddComponent<TextMesh>();
            // Only the score comment gets a clip, loaded from Resources at "Sounds/menuhit".
            score.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sounds/menuhit");
            settings.comboComment = combo;
            settings.scoreComment = score;

            GameObject fft = Obj("FFTVisualizer", game.transform, new Vector3(0, -10, 40));
            Samples_512cubes samples = fft.AddComponent<Samples_512cubes>();
            MeshMerger merger = fft.AddComponent<MeshMerger>();
            samples.sampleCubePrefab = cube;
            samples.settings = settings;
            // The array has 12 slots, the same count as the 4 × 3 bars built below; no element is
            // set here.
            samples._LoginSampleCubes = new GameObject[12];
            samples.maxScaleY = 50;
            merger.meshFiltersObjPreFab = merged;
            GameObject bars = Obj("LoginFFTcubes", fft.transform);
            // All twelve bars share this one material, unlike the lane lights, which call Paint
            // once per bar.
            Material barColor = Paint(Color.white);
            string[] groups = { "LU", "LD", "RU", "RD" };
            for (int g = 0; g < 4; g++)
                for (int k = 1; k <= 3; k++)
                {
                    // The LU and LD groups sit at x = -20 + 2k, the RU and RD groups at 20 + 2k.
                    // Even g (LU, RU) gets y = 5 and odd g gets y = -5. For example, "RD2" (g = 3,
                    // k = 2) lands at (24, -5, 0).
                    GameObject bar = Obj(groups[g] + k, bars.transform, new Vector3((g < 2 ? -20 : 20) + k * 2, g % 2 == 0 ? 5 : -5, 0));
                    bar.AddComponent<MeshRenderer>().sharedMaterial = barColor;
                }

            // The menu is built last, so Show prints it after the lanes and comments.
            Menu(game, settings, creater, merger);
        }

        // One lane of the game. A note flies from NodeCreater (z = 20) in 1/(speed * 0.25) s until its near end is at
        // z = 0.5 (TapPosition's front) at its time, then runs from z = -0.5 to MissPosition (z = -3) in 0.2 s. The
        // nested trigger boxes judge it by where it is: at every speed (up to 0.65 units a frame) it passes through
        // Perfect, and a tap within about 2 frames of its time is Perfect. TapAera, above the notes, is where fingers land.
        static void GameLane(GameObject game, int i)
        {
            // The lane is named NodeLine1..NodeLine6, giving host paths such as
            // "NodeLine3/TapAera".
            GameObject line = Obj("NodeLine" + i, game.transform, new Vector3((i - 3.5f) * LaneGap, 0, 0));
            Obj("NodeCreater", line.transform, new Vector3(0, 0, 20));
            GameObject tap = Obj("TapPosition", line.transform);
            checkTapTime check = tap.AddComponent<checkTapTime>();
            check.tapLight = LaneLight(tap.transform, false);
            // The four boxes nest, each wider on both sides than the one before. Perfect spans
            // -1.3..2 (centre 0.35, depth 3.3) and Miss spans -2.4..3.5 (centre 0.55, depth 5.9),
            // so a note inside Perfect is also inside Good, Normal and Miss.
            check.perfactAera = Judge(tap, "Perfect", -1.3f, 2f);
            check.goodAera = Judge(tap, "Good", -1.7f, 2.5f);
            check.normalAera = Judge(tap, "Normal", -2.1f, 3f);
            check.missAera = Judge(tap, "Miss", -2.4f, 3.5f);

            // TapAera lies at y = 3, above the notes. Its collider is 1.2 wide against a 1.5 lane
            // gap, leaving 0.3 between neighbours. Host.ScreenPoint aims a touch at this
            // collider's centre.
            GameObject aera = Obj("TapAera", line.transform, new Vector3(0, 3, 0));
            aera.AddComponent<MeshRenderer>().sharedMaterial = Paint(Color.white);
            aera.AddComponent<BoxCollider>().size = new Vector3(1.2f, 0.2f, 2f);

            GameObject miss = Obj("MissPosition", line.transform, new Vector3(0, 0, -3));
            miss.tag = "MissAera";
            // The miss box is a trigger centred 0.5 above the lane and 2 tall, so it spans y
            // -0.5..1.5, the same height as the judging boxes.
            Box(miss, new Vector3(0, 0.5f, 0), new Vector3(1, 2, 1));
        }

        // A judging box of TapPosition from z = back to z = front.
        static GameObject Judge(GameObject tap, string name, float back, float front)
        {
            GameObject aera = Obj(name, tap.transform);
            // Each judging box's TimeGetter points back to its TapPosition.
            aera.AddComponent<TimeGetter>().tapPosition = tap;
            // The centre is the midpoint of back and front, and the depth is their difference. For
            // Good (-1.7, 2.5) that gives centre z = 0.4 and depth 4.2.
            Box(aera, new Vector3(0, 0.5f, (back + front) / 2), new Vector3(1, 2, front - back));
            return aera;
        }

        static void Menu(GameObject game, Settings settings, NodeCreater creater, MeshMerger merger)
        {
            GameObject gui = Ui("MenuGUI", game.transform);
            StateControl state = gui.AddComponent<StateControl>();
            gui.AddComponent<AudioSource>();
            gui.AddComponent<CSVwriter>();
            state.settings = settings;
            state.nodeCreater = creater;
            state.meshMerger = merger;
            // The mixer is constructed directly rather than loaded.
            state.MasterMixer = new AudioMixer();
            Transform m = gui.transform;

            state.backGround = Picture(m, "BackGround");
            Picture(m, "MusicBackGround");
            Label(m, "PauseText", "Pause");
            Label(m, "MusicName", "");
            Label(m, "ProducerName", "");
            // Messager buttons carry their own name as the message. "GameStart", "Play" and the
            // rest are both host paths and the messages StateControl and Settings receive.
            Messager(m, "GameStart", "Touch to Start");
            Picture(m, "Plate");
            GameObject icon = Picture(m, "SelectIcon");
            Label(icon.transform, "GameScore", "");
            Picture(icon.transform, "RankAera");
            Label(icon.transform, "RankText", "");
            Picture(icon.transform, "LevelAera");
            Label(icon.transform, "LevelText", "");
            // With a null label these buttons get no Text child, so Show prints only "[LeftAdd]"
            // and "[RightAdd]".
            MakeButton(m, "LeftAdd", null, () => settings.MessageGetter("LeftAdd"));
            MakeButton(m, "RightAdd", null, () => settings.MessageGetter("RightAdd"));
            Messager(m, "Play", "Play");
            Messager(m, "EditingMode", "Editor");
            // Settings keeps the pause button so it can reach it later.
            settings.PauseButton = Messager(m, "GamePause", "||");
            Messager(m, "Continue", "Continue");
            Messager(m, "ReStart", "ReStart");
            Messager(m, "BackToMenu", "Back");

            // OptionAera is a child of the Option button, so every option control's path starts
            // with "MenuGUI/Option/OptionAera/".
            GameObject option = MakeButton(m, "Option", "Option", () => state.MessageGetter("Option"));
            GameObject aera = Picture(option.transform, "OptionAera");
            Transform o = aera.transform;
            MakeButton(o, "OptionBackButton", "Back", () => state.MessageGetter("OptionBack"));
            // Label returns the Text, and its transform becomes the parent of the arrows, giving
            // paths such as "…/ModeControl/ModeUp".
            Transform mode = Label(o, "ModeControl", "Mode : Player").transform;
            MakeButton(mode, "ModeUp", ">", () => state.LineModeChange(true));
            MakeButton(mode, "ModeDown", "<", () => state.LineModeChange(false));
            Transform effect = Label(o, "SpecialControl", "Effect : None").transform;
            MakeButton(effect, "EffectUp", ">", () => state.EffectChange(true));
            MakeButton(effect, "EffectDown", "<", () => state.EffectChange(false));
            Transform speed = Label(o, "SpeedControl", "Speed : 1.0").transform;
            MakeButton(speed, "SpeedUp", ">", () => state.SpeedControl(true));
            MakeButton(speed, "SpeedDown", "<", () => state.SpeedControl(false));
            Transform map = Label(o, "MapControl", "Map : Default").transform;
            MakeButton(map, "MapUp", ">", () => state.MapControl(true));
            MakeButton(map, "MapDown", "<", () => state.MapControl(false));
            MakeButton(o, "EQChange", "EQ ON", () => state.EQChange());
            // Drop delay 0..100 (0.1 % each); volume 0 down to -80 (the mixer's dB range).
            Slider delay = MakeSlider(Label(o, "DelayControl", "").transform, 0, 100, 0);
            // The slider's value argument is ignored; DelayChange is called with no argument. The
            // host's slide command reaches it at "…/DelayControl/Slider".
            delay.onValueChanged.AddListener(v => state.DelayChange());
            // Volume runs from -80 to 0 and starts at 0, the top of its range.
            Slider volume = MakeSlider(Label(o, "VolumeControl", "").transform, -80, 0, 0);
            volume.onValueChanged.AddListener(v => state.VolumeChange());

            GameObject quit = Picture(m, "GameQuit");
            // GameQuit has exactly one child named Text (the buttons' Text children sit one level
            // lower), so "MenuGUI/GameQuit/Text" needs no #k.
            MakeButton(quit.transform, "QuitButton", "Quit", () => state.MessageGetter("QuitGame"));
            MakeButton(quit.transform, "StayButton", "Stay", () => state.MessageGetter("StayGame"));
            Label(quit.transform, "Text", "Quit the game?");
        }

        public static void BuildEditor()
        {
            OnSelect.Clear();
            GameObject prefabs = Prefabs();
            GameObject note = Note(prefabs, typeof(NodeMoveEdit));
            GameObject marker = Obj("PreNode", prefabs.transform);
            marker.AddComponent<MeshRenderer>().sharedMaterial = Paint(Color.white);
            marker.AddComponent<PreNodeMove>();

            GameObject editor = Obj("Editor", null);
            Root = editor;
            NodeCreater creater = editor.AddComponent<NodeCreater>();
            editor.AddComponent<CSVReader>();
            editor.AddComponent<TapHomeCreate>();
            creater.Node = note;

            // The editor camera is shifted to z = 3 instead of the game's 5.
            MainCamera(editor, new Vector3(0, 30, 3));
            for (int i = 1; i <= 6; i++) EditorLane(editor, i);
            Obj("RawNodeList", editor.transform, new Vector3(0, -50, 0));

            GameObject mapper = Obj("Mapper", editor.transform);
            MAP map = mapper.AddComponent<MAP>();
            mapper.AddComponent<AudioSource>();
            mapper.AddComponent<TapGetter>();
            mapper.AddComponent<Fading>();
            // The CSVwriter sits on its own child of Mapper, named "CsvWritter".
            Obj("CsvWritter", mapper.transform).AddComponent<CSVwriter>();
            map.PreNode = marker;

            Transform e = editor.transform;
            // These MAP fields take GameObjects, so the Text's gameObject is passed; musicText
            // keeps the Text itself.
            map.counterText = Label(e, "CounterText", "").gameObject;
            map.loadingText = Label(e, "LoadingText", "").gameObject;
            map.LoadingBar = Picture(e, "LoadingBar");
            map.musicText = Label(e, "MusicText", "");
            // UpAdd and DownAdd also appear under LocateChange and Scrollbar. Each has a different
            // parent, so paths such as "MusicText/UpAdd" and "LocateChange/UpAdd" stay unique.
            map.MusicUpButton = MakeButton(map.musicText.transform, "UpAdd", "^", () => map.MessageGetter("UpAdd"));
            map.MusicDownButton = MakeButton(map.musicText.transform, "DownAdd", "v", () => map.MessageGetter("DownAdd"));
            map.StartButton = MakeButton(e, "StartButton", "Record", () => map.MessageGetter("Button_Start"));
            map.StopButton = MakeButton(e, "StopButton", "STOP", () => map.MessageGetter("Button_Stop"));
            map.DoneButton = MakeButton(e, "DoneButton", "Done", () => map.MessageGetter("Button_Done"));
            map.MenuButton = MakeButton(e, "MenuButton", "Gamemode", () => map.MessageGetter("Button_Menu"));
            // Preview goes to NodeCreater, not to MAP.
            map.PreviewButton = MakeButton(e, "PreviewButton", "Preview", () => creater.MessageGetter("CreateByEditMode"));

            map.NodeDataText = Label(e, "NodeDataText", "").gameObject;
            map.LocateChange = Ui("LocateChange", e);
            // changeLocate receives 1 for +, 2 for -, 3 for < and 4 for >.
            MakeButton(map.LocateChange.transform, "UpAdd", "+", () => map.changeLocate(1));
            MakeButton(map.LocateChange.transform, "DownAdd", "-", () => map.changeLocate(2));
            MakeButton(map.LocateChange.transform, "LeftAdd", "<", () => map.changeLocate(3));
            MakeButton(map.LocateChange.transform, "RightAdd", ">", () => map.changeLocate(4));
            map.LengthChange = Ui("LengthChange", e);
            MakeButton(map.LengthChange.transform, "UpAdd", "+", () => map.changeLength(true));
            MakeButton(map.LengthChange.transform, "DownAdd", "-", () => map.changeLength(false));

            map.Scrollbar = Ui("Scrollbar", e);
            // The listener ignores the bar's value and passes 1, while the buttons below pass 2
            // and 3. "slide Scrollbar 0.5" sets this Scrollbar's value.
            map.Scrollbar.AddComponent<Scrollbar>().onValueChanged.AddListener(v => map.ScrollBarChangeTime(1));
            MakeButton(map.Scrollbar.transform, "UpAdd", "+5%", () => map.ScrollBarChangeTime(2));
            MakeButton(map.Scrollbar.transform, "DownAdd", "-5%", () => map.ScrollBarChangeTime(3));

            map.NewNodeButton = MakeButton(e, "NewNodeButton", "New", () => map.ButtonAddOrDeleteOrFind(0));
            map.DeleteNodeButton = MakeButton(e, "DeleteNodeButton", "Delete", () => map.ButtonAddOrDeleteOrFind(1));
            map.PreviewFindNodeButton = MakeButton(e, "PreviewFindNodeButton", "Find", () => map.ButtonAddOrDeleteOrFind(2));
            map.InputNodeDataText = Label(e, "InputNodeDataText", "").gameObject;
            // Each field calls InputDataCheck_AddOrFind(2) when its text changes (see Field).
            map.InputTimeAera = Field(e, "InputTimeAera", map);
            map.InputNodeLineAera = Field(e, "InputNodeLineAera", map);
            map.InputLengthAera = Field(e, "InputLengthAera", map);
            // Only the time and length fields have select handlers (3 and 4). "type InputTimeAera
            // 12" therefore calls case 3, then case 2 when the text changes; the node-line field
            // skips straight to case 2.
            OnSelect[map.InputTimeAera] = () => map.InputDataCheck_AddOrFind(3);
            OnSelect[map.InputLengthAera] = () => map.InputDataCheck_AddOrFind(4);
            map.InputDataButton = MakeButton(e, "InputDataButton", "OK", () => map.InputDataCheck_AddOrFind(1));
            map.GiveUpDataButton = MakeButton(e, "GiveUpDataButton", "Cancel", () => map.InputDataCheck_AddOrFind(0));
            map.PreviewStartButton = MakeButton(e, "PreviewStartButton", "Play\nMap", () => map.MessageGetter("Button_Start"));
            map.PreviewStopButton = MakeButton(e, "PreviewStopButton", "Stop", () => map.MessageGetter("Button_Stop"));
            map.PreviewSaveButton = MakeButton(e, "PreviewSaveButton", "Save", () => map.MessageGetter("Button_Done"));
        }

        // One lane of the editor: one unit of z per second of chart time, notes due at EndLine (z = 0); NodeCreater
        // (z = 1) holds the lane light that the recording markers fly to; TapAera lies behind MissPosition, where
        // no note ever covers it.
        static void EditorLane(GameObject editor, int i)
        {
            // The lane x positions match the game's, so lane n lines up in both scenes.
            GameObject line = Obj("NodeLine" + i, editor.transform, new Vector3((i - 3.5f) * LaneGap, 0, 0));
            GameObject creater = Obj("NodeCreater", line.transform, new Vector3(0, 0, 1));
            LaneLight(creater.transform, true);
            // The collider is 1 deep around z = -3, covering -3.5..-2.5, all of it beyond
            // MissPosition at -1.5.
            GameObject aera = Obj("TapAera", line.transform, new Vector3(0, 0.5f, -3));
            aera.AddComponent<MeshRenderer>().sharedMaterial = Paint(Color.white);
            aera.AddComponent<BoxCollider>().size = new Vector3(1.2f, 0.2f, 1f);
            GameObject end = Obj("EndLine", line.transform);
            end.tag = "EndLine";
            // EndLine is flattened to 0.05 high and 0.02 deep, a thin mark at z = 0.
            end.transform.localScale = new Vector3(1, 0.05f, 0.02f);
            Obj("MissPosition", line.transform, new Vector3(0, 0, -1.5f)).tag = "MissAera";
        }

        // The lane light: a TapLight with six bars.
        static TapLight LaneLight(Transform parent, bool createMode)
        {
            GameObject light = Obj("NodeLight", parent);
            TapLight tapLight = light.AddComponent<TapLight>();
            tapLight.CreateMode = createMode;
            tapLight.fadeTime = 0.2f;
            for (int k = 1; k <= 6; k++)
                Obj("Bar" + k, light.transform, new Vector3(0, 0.1f, 0.3f * k)).AddComponent<MeshRenderer>().sharedMaterial = Paint(Color.white);
            return tapLight;
        }

        // Templates live under an inactive root, so they never run; their clones do.
        static GameObject Prefabs()
        {
            GameObject prefabs = Obj("Prefabs", null);
            // Deactivating the parent before adding children makes every template inactive in the
            // hierarchy from the start.
            prefabs.SetActive(false);
            return prefabs;
        }

        // A note: a box the mover scales and places (NodeMove in the game, NodeMoveEdit in the editor).
        static GameObject Note(GameObject prefabs, Type mover)
        {
            GameObject note = Obj("Node", prefabs.transform);
            note.tag = "Node";
            // Notes are coloured with red 0, green 1 and blue 202/255.
            note.AddComponent<MeshRenderer>().sharedMaterial = Paint(new Color(0f, 1f, 202f / 255f));
            note.AddComponent<BoxCollider>();
            // The mover is added by Type, so one builder serves both NodeMove and NodeMoveEdit.
            note.AddComponent(mover);
            return note;
        }

        // A spectrum cube: a small box mesh, merged into one skinned mesh by MeshMerger.
        static GameObject SampleCube(GameObject prefabs)
        {
            GameObject cube = Obj("SampleCube", prefabs.transform);
            cube.tag = "512Cube";
            // BoxMesh(0.5) is a unit cube; the scale (1, 1, 2) stretches it to twice the depth
            // along z.
            cube.AddComponent<MeshFilter>().sharedMesh = BoxMesh(0.5f);
            cube.AddComponent<MeshRenderer>().sharedMaterial = Paint(Color.white);
            cube.transform.localScale = new Vector3(1, 1, 2);
            return cube;
        }

        /// <summary>
        /// The box has eight shared corners, one per 3-bit index, and its triangle list gives two
        /// triangles per face: 12 triangles, 36 indices.
        /// </summary>
        static Mesh BoxMesh(float h)
        {
            Vector3[] v = new Vector3[8];
            Vector3[] n = new Vector3[8];
            Vector2[] uv = new Vector2[8];
            for (int i = 0; i < 8; i++)
            {
                // Bit 0 picks the sign of x, bit 1 of y and bit 2 of z. For example, i = 5 (binary
                // 101) gives (h, -h, h).
                v[i] = new Vector3((i & 1) == 0 ? -h : h, (i & 2) == 0 ? -h : h, (i & 4) == 0 ? -h : h);
                // A corner lies h√3 from the centre, so this division makes each normal unit
                // length, pointing diagonally outward.
                n[i] = v[i] / (h * Mathf.Sqrt(3));
                // The UV comes from bits 0 and 1, so corner 3 gets (1, 1) and corner 4 gets (0,
                // 0).
                uv[i] = new Vector2(i & 1, (i >> 1) & 1);
            }
            Mesh mesh = new Mesh();
            mesh.name = "Box";
            mesh.vertices = v;
            mesh.normals = n;
            mesh.uv = uv;
            mesh.triangles = new int[] {
                0, 2, 1, 1, 2, 3,  4, 5, 6, 5, 7, 6,  0, 1, 4, 1, 5, 4,
                2, 6, 3, 3, 6, 7,  0, 4, 2, 2, 4, 6,  1, 3, 5, 3, 7, 5 };
            return mesh;
        }

        static void MainCamera(GameObject root, Vector3 position)
        {
            GameObject cam = Obj("Main Camera", root.transform, position);
            cam.tag = "MainCamera";
            // Turning 90° about x points the camera's forward axis down the world's -y.
            cam.transform.localRotation = Quaternion.Euler(90, 0, 0);
            // The MainCamera tag is what Camera.main, used by Host.ScreenPoint, looks for.
            cam.AddComponent<Camera>();
        }

        static void Box(GameObject go, Vector3 center, Vector3 size)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            // Only boxes built here are triggers; the colliders on TapAera and the notes keep the
            // default.
            box.isTrigger = true;
        }

        static Material Paint(Color color)
        {
            Material material = new Material();
            material.color = color;
            return material;
        }

        static GameObject Obj(string name, Transform parent, Vector3 position = default)
        {
            GameObject go = new GameObject(name);
            // Passing false keeps local values, so the localPosition set next is relative to the
            // parent. A null parent makes a top-level object, as with Game, Editor and Prefabs.
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            return go;
        }

        static GameObject Ui(string name, Transform parent)
        {
            // UI objects get a RectTransform and no position.
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go;
        }

        static Text Label(Transform parent, string name, string text)
        {
            Text label = Ui(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        static GameObject Picture(Transform parent, string name)
        {
            GameObject go = Ui(name, parent);
            go.AddComponent<Image>();
            return go;
        }

        // A button with an Image and, given a label, a child Text; click is its onClick.
        static GameObject MakeButton(Transform parent, string name, string label, Action click)
        {
            GameObject go = Picture(parent, name);
            Button button = go.AddComponent<Button>();
            // A null click adds no listener, which Messager relies on before adding its own.
            if (click != null) button.onClick.AddListener(() => click());
            // The label child is always named "Text", so Show prints "[path]" followed by
            // "path/Text: label".
            if (label != null) Label(go.transform, "Text", label);
            return go;
        }

        // A button whose TouchMessager sends its own name up to StateControl and Settings.
        static GameObject Messager(Transform parent, string name, string label)
        {
            GameObject go = MakeButton(parent, name, label, null);
            TouchMessager messager = go.AddComponent<TouchMessager>();
            // TouchMessager.send runs from the button's onClick, so the host's click command
            // triggers it.
            go.GetComponent<Button>().onClick.AddListener(() => messager.send());
            return go;
        }

        static Slider MakeSlider(Transform parent, float min, float max, float value)
        {
            Slider slider = Ui("Slider", parent).AddComponent<Slider>();
            slider.minValue = min;
            slider.maxValue = max;
            // Whole numbers restrict the value to integers.
            slider.wholeNumbers = true;
            slider.value = value;
            return slider;
        }

        // An InputField that shows its text in a child Text, as Unity's does; each change checks the input.
        static GameObject Field(Transform parent, string name, MAP map)
        {
            GameObject go = Ui(name, parent);
            InputField field = go.AddComponent<InputField>();
            Text shown = Label(go.transform, "Text", "");
            // The child Text mirrors the field's text before MAP checks it.
            field.onValueChanged.AddListener(s => { shown.text = s; map.InputDataCheck_AddOrFind(2); });
            return go;
        }
    }
}
