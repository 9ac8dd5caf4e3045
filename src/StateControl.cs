/*
 * Runs the menu and in-game overlay of a rhythm game as one state machine: title prompt, song
 * selection, an options panel, loading, play, pause and the score screen. Awake looks up child
 * objects by fixed paths and fills parallel seven-song tables. It also sets every fading element
 * to alpha 0 and disables the buttons. Update calls textFade every frame; textFade animates
 * whatever the current GameState shows and moves on by itself once a fade is done. MessageGetter
 * takes string messages from buttons and other components and switches state. Best scores sit in
 * ScoreMap, rows indexed by song plus seven times the chart kind, and are kept in a CSV file.
 */
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using System.Diagnostics;

/// <summary>
/// Awake reads named children of this object and six NodeLine siblings under its parent, and gets
/// an AudioSource and a CSVwriter from the same object. A missing name makes Find return null, and
/// the chained call then throws.
/// </summary>
public class StateControl : MonoBehaviour {
	/// <summary>
	/// GameState stores these values cast to int, so the order matters: LOGO is 0 and PAUSE is 7.
	/// </summary>
	private enum StateEnum {LOGO, LOGIN, GAMEPRE, SELECTION,LOAD, GAMING, SCORE, PAUSE};

	private Text StartText;private Text PlayText;private Text BackText;
	private Text speedText;private Text MapText; private Text MusicNameText;
	private Text EditModeText;private Text ProducerNameText;
	private Text ModeText, EffectText, DelayText, VolumeText,
				OptionText,EQText;
	/// <summary>
	/// The five per-song tables are parallel arrays of seven, indexed by curSelectNum. The
	/// song-switch handlers take the count from selectSpriteList.Length, so the other arrays must
	/// be at least that long.
	/// </summary>
	private Sprite[] selectSpriteList;

	private int[] musicBPMList;
	private int[] LevelList;
	/// <summary>
	/// curBPM is copied from musicBPMList when Play runs. CurEffect cycles through 0 to 3 in
	/// EffectChange.
	/// </summary>
	public static int curBPM,CurEffect;
	/// <summary>
	/// 0 means Player and 1 means AutoPlay; LineModeChange wraps between the two and sets
	/// settings.autoplay to match.
	/// </summary>
	public static int CurLineMode;
	/// <summary>
	/// Set to "1" when a custom chart file exists for the current clip and was chosen, and empty
	/// for the default chart.
	/// </summary>
	public static string MapCount = string.Empty;
	/// <summary>
	/// Stepped by 0.5 within 1 to 8 with wrap-around; the SELECTION frame copies it into the speed
	/// label.
	/// </summary>
	public static float NodeSpeedFactor = 1f;
	/*フィールド*/
	public static int MapSum = 0;
	/// <summary>
	/// The delay slider's value truncated to an int; the label shows it times 0.1 as a percent.
	/// </summary>
	public static int DropDelayFactor = 0;
	/// <summary>
	/// Index of the shown song, 0 to 6; LeftAdd and RightAdd wrap it at both ends.
	/// </summary>
	private int curSelectNum=0;
	/// <summary>
	/// 0 for the default chart, 1 for a custom one. It picks the second block of seven score rows,
	/// so song 2 with a custom chart reads row 2 + 7 = 9.
	/// </summary>
	private int MapFactor = 0;
	/// <summary>
	/// True while the quit panel should grow and false while it should shrink; Escape sets it and
	/// StayGame clears it.
	/// </summary>
	private bool isExitMode;
	/// <summary>
	/// Direction of the pulsing text in LOGO, SELECTION and SCORE; true fades down and false fades
	/// up. State changes never reset it, so a new pulse may start either way.
	/// </summary>
	private bool optionOn = false, fade=true;
	/// <summary>
	/// Seconds since the current animation phase began. textFade adds deltaTime every frame and
	/// transitions reset it to 0, so each Lerp uses curTime divided by the phase length.
	/// </summary>
	private float curTime;
	/// <summary>
	/// Shared timer for both the quit panel and the options panel slides. Option and OptionBack
	/// reset it so each slide starts from its beginning.
	/// </summary>
	private float AeraDeltaTime;
	/// <summary>
	/// Holds a StateEnum value cast to int; its default of 0 makes the scene start in LOGO.
	/// </summary>
	private int GameState;
	public Slider delaySlider,globalVolumeSlider;
	[SerializeField]
	private float loadingProcess = 0f;
	[SerializeField]
	private float curSpeed = 1f;

	/// <summary>
	/// Each row is [id, score, rank] as strings; scoreCheck builds 14 rows when no file exists,
	/// seven songs times two chart kinds.
	/// </summary>
	public List<List<string>> ScoreMap;

	//スクリプト取得
	/*Gameオブジェクト*/
	private AudioSource audioSource;
	private GameObject StartButton;
	private GameObject selectIcon;
	private GameObject musicBackGround;
	private GameObject plate;
	private GameObject backMenuButton;private GameObject PauseButton, ContinueButton,ReStartButton, PauseText;
	private GameObject GameExitArea,ScoreText,RankAera,RankText, OptionAera,LevelAera,LevelText;

	//カスタムボタン関連
	private Button ModeUpButton, ModeDownButton, effectUpButton, effectDownButton, speedUpButton,
					speedDownButton, MapUpButton, MapDownButton;
	private Button playButton, leftAddButton, RightAddButton;
	private Button OptionButton;
	private Button EditButton;
	private Button OptionBackButton,EQButton;
	public GameObject backGround;

	//テキスト描画用
	private string[] MusicNameList;
	private string[] producerNameList;
	public Settings settings;
	public NodeCreater nodeCreater;
	private GameObject[] NodeLineList;

	/// <summary>
	/// Writes the score table to disk in scoreCheck.
	/// </summary>
	private CSVwriter cSVwriter;

	/// <summary>
	/// Must expose a float parameter named "masterVol", which VolumeChange sets.
	/// </summary>
	public AudioMixer MasterMixer;
	/// <summary>
	/// Only the first entry of meshFiltersObj is toggled, by EQChange.
	/// </summary>
	public MeshMerger meshMerger;

	/// <summary>
	/// Runs before any Start, so the UI starts hidden and locked before Start loads scores and
	/// applies the slider values.
	/// </summary>
	void Awake()
	{
		// The options are statics that outlive the scene; they start where the panel starts.
		CurEffect = 0;
		CurLineMode = 0;
		MapCount = string.Empty;
		NodeSpeedFactor = 1f;
		// The menu-hit clip loaded here stays on the source until the LOGIN fade unloads it once
		// it has stopped playing.
		audioSource = GetComponent<AudioSource>();
		cSVwriter = GetComponent<CSVwriter>();
		audioSource.clip = (AudioClip)Resources.Load("Sounds/menuhit");

		// All lookups use fixed child names, so renaming an object in the hierarchy breaks this
		// method at the first missing name.
		PauseText = transform.Find("PauseText").gameObject;
		MusicNameText = transform.Find("MusicName").GetComponent<Text>();
		EditButton = transform.Find("EditingMode").GetComponent<Button>();
		OptionButton = transform.Find("Option").GetComponent<Button>();
		OptionAera = transform.Find("Option").Find("OptionAera").gameObject;
		OptionBackButton = transform.Find("Option").Find("OptionAera").Find("OptionBackButton").GetComponent<Button>();
		ModeUpButton = transform.Find("Option").Find("OptionAera").Find("ModeControl").Find("ModeUp").GetComponent<Button>();
		ModeDownButton = transform.Find("Option").Find("OptionAera").Find("ModeControl").Find("ModeDown").GetComponent<Button>();
		effectUpButton = transform.Find("Option").Find("OptionAera").Find("SpecialControl").Find("EffectUp").GetComponent<Button>();
		effectDownButton = transform.Find("Option").Find("OptionAera").Find("SpecialControl").Find("EffectDown").GetComponent<Button>();
		speedUpButton = transform.Find("Option").Find("OptionAera").Find("SpeedControl").Find("SpeedUp").GetComponent<Button>();
		speedDownButton = transform.Find("Option").Find("OptionAera").Find("SpeedControl").Find("SpeedDown").GetComponent<Button>();
		MapUpButton = transform.Find("Option").Find("OptionAera").Find("MapControl").Find("MapUp").GetComponent<Button>();
		MapDownButton = transform.Find("Option").Find("OptionAera").Find("MapControl").Find("MapDown").GetComponent<Button>();
		EQButton = transform.Find("Option").Find("OptionAera").Find("EQChange").GetComponent<Button>();

		OptionText = transform.Find("Option").Find("Text").GetComponent<Text>();
		DelayText = transform.Find("Option").Find("OptionAera").Find("DelayControl").GetComponent<Text>();
		VolumeText = transform.Find("Option").Find("OptionAera").Find("VolumeControl").GetComponent<Text>();
		speedText = transform.Find("Option").Find("OptionAera").Find("SpeedControl").GetComponent<Text>();
		ModeText = transform.Find("Option").Find("OptionAera").Find("ModeControl").GetComponent<Text>();
		EffectText = transform.Find("Option").Find("OptionAera").Find("SpecialControl").GetComponent<Text>();
		MapText = transform.Find("Option").Find("OptionAera").Find("MapControl").GetComponent<Text>();
		EQText = transform.Find("Option").Find("OptionAera").Find("EQChange").Find("Text").GetComponent<Text>();
		delaySlider = transform.Find("Option").Find("OptionAera").Find("DelayControl").Find("Slider").GetComponent<Slider>();
		globalVolumeSlider = transform.Find("Option").Find("OptionAera").Find("VolumeControl").Find("Slider").GetComponent<Slider>();
		leftAddButton = transform.Find("LeftAdd").GetComponent<Button>();
		RightAddButton = transform.Find("RightAdd").GetComponent<Button>();
		PauseButton = transform.Find("GamePause").gameObject;
		ContinueButton = transform.Find("Continue").gameObject;
		ReStartButton = transform.Find("ReStart").gameObject;

		plate = transform.Find("Plate").gameObject;
		selectIcon = transform.Find("SelectIcon").gameObject;
		playButton = transform.Find("Play").GetComponent<Button>();
		backMenuButton = transform.Find("BackToMenu").gameObject;
		StartButton = transform.Find("GameStart").gameObject;

		GameExitArea = transform.Find("GameQuit").gameObject;

		//カスタムテキスト
		PlayText = playButton.transform.Find("Text").GetComponent<Text>();
		StartText = transform.Find("GameStart").Find("Text").GetComponent<Text>();
		BackText = backMenuButton.transform.Find("Text").GetComponent<Text>();
		EditModeText = EditButton.transform.Find("Text").GetComponent<Text>();
		ProducerNameText = transform.Find("ProducerName").GetComponent<Text>();
		musicBackGround = transform.Find("MusicBackGround").gameObject;

		ScoreText = transform.Find("SelectIcon").Find("GameScore").gameObject;
		RankAera = transform.Find("SelectIcon").Find("RankAera").gameObject;
		RankText = transform.Find("SelectIcon").Find("RankText").gameObject;

		LevelAera = transform.Find("SelectIcon").Find("LevelAera").gameObject;
		LevelText = transform.Find("SelectIcon").Find("LevelText").gameObject;

		//アセットパスロード
		selectSpriteList = new Sprite[7];
		MusicNameList = new string[7];
		producerNameList = new string[7];
		musicBPMList = new int[7];
		LevelList = new int[7];

		NodeLineList = new GameObject[6];

		// Each sprite's name is used again in Play: with '#' trimmed from its ends, it is the path
		// of the background loaded for that song.
		selectSpriteList[0] = Resources.Load<Sprite>("Sprites/9088a#");
		selectSpriteList[1] = Resources.Load<Sprite>("Sprites/9089a#");
		selectSpriteList[2] = Resources.Load<Sprite>("Sprites/9090a#");
		selectSpriteList[3] = Resources.Load<Sprite>("Sprites/9091a#");
		selectSpriteList[4] = Resources.Load<Sprite>("Sprites/9092a#");
		selectSpriteList[5] = Resources.Load<Sprite>("Sprites/9093a#");
		selectSpriteList[6] = Resources.Load<Sprite>("Sprites/9094a#");

		MusicNameList[0] = "カナリアスキップ";
		MusicNameList[1] = "時計図書館";
		MusicNameList[2] = "Little_Tipsy";
		MusicNameList[3] = "Gidayou";
		MusicNameList[4] = "Spring_Wind";
		MusicNameList[5] = "妖怪バトル！！";
		MusicNameList[6] = "傾き屋根から見た景色";

		producerNameList[0] = "Sample Artist 1";
		producerNameList[1] = "Sample Artist 2";
		producerNameList[2] = "Sample Artist 3";
		producerNameList[3] = "Sample Artist 4";
		producerNameList[4] = "Sample Artist 5";
		producerNameList[5] = "Sample Artist 6";
		producerNameList[6] = "Sample Artist 7";

		// Shown as "LV n" under the song icon by checkScoreMap.
		LevelList[0] = 10;
		LevelList[1] = 5;
		LevelList[2] = 8;
		LevelList[3] = 12;
		LevelList[4] = 9;
		LevelList[5] = 14;
		LevelList[6] = 8;

		// Copied into the static curBPM when Play starts a song.
		musicBPMList[0] = 135;
		musicBPMList[1] = 120;
		musicBPMList[2] = 95;
		musicBPMList[3] = 130;
		musicBPMList[4] = 94;
		musicBPMList[5] = 160;
		musicBPMList[6] = 98;

		// Siblings under the parent, not children of this object.
		NodeLineList[0] = transform.parent.Find("NodeLine1").gameObject;
		NodeLineList[1] = transform.parent.Find("NodeLine2").gameObject;
		NodeLineList[2] = transform.parent.Find("NodeLine3").gameObject;
		NodeLineList[3] = transform.parent.Find("NodeLine4").gameObject;
		NodeLineList[4] = transform.parent.Find("NodeLine5").gameObject;
		NodeLineList[5] = transform.parent.Find("NodeLine6").gameObject;
		/*このシーンで使われる全てのオブジェクトの初期化*/
		selectIcon.GetComponent<Image>().sprite = selectSpriteList[curSelectNum];
		ProducerNameText.text = producerNameList[curSelectNum];
		Color selectAlpha = selectIcon.GetComponent<Image>().color;
		selectAlpha.a = 0.0f;
		selectIcon.GetComponent<Image>().color = selectAlpha;

		selectAlpha = plate.GetComponent<Image>().color;
		selectAlpha.a = 0.0f;
		plate.GetComponent<Image>().color = selectAlpha;

		selectAlpha = RankAera.GetComponent<Image>().color;
		selectAlpha.a = 0.0f;
		RankAera.GetComponent<Image>().color = selectAlpha;

		selectAlpha = ScoreText.GetComponent<Text>().color;
		selectAlpha.a = 0.0f;
		ScoreText.GetComponent<Text>().color = selectAlpha;
		selectAlpha = RankText.GetComponent<Text>().color;
		selectAlpha.a = 0.0f;
		RankText.GetComponent<Text>().color = selectAlpha;

		selectAlpha= PlayText.color;
		selectAlpha.a = 0.0f;
		PlayText.color = selectAlpha;
		selectAlpha = ProducerNameText.color;
		selectAlpha.a = 0.0f;
		ProducerNameText.color = selectAlpha;
		selectAlpha = OptionText.color;
		selectAlpha.a = 0.0f;
		OptionText.color = selectAlpha;
		selectAlpha = EditModeText.color;
		selectAlpha.a = 0.0f;
		EditModeText.color = selectAlpha;
		selectAlpha = BackText.color;
		selectAlpha.a = 0.0f;
		BackText.color = selectAlpha;
		selectAlpha = MusicNameText.color;
		selectAlpha.a = 0.0f;
		MusicNameText.color = selectAlpha;
		selectAlpha = leftAddButton.GetComponent<Image>().color;
		selectAlpha.a = 0.0f;
		leftAddButton.GetComponent<Image>().color = selectAlpha;
		selectAlpha = RightAddButton.GetComponent<Image>().color;
		selectAlpha.a = 0.0f;
		RightAddButton.GetComponent<Image>().color = selectAlpha;

		MusicNameText.text = MusicNameList[curSelectNum];

		// Only the start prompt is active at first; textFade shows the selection UI when the LOGIN
		// fade ends.
		StartButton.gameObject.SetActive(true);
		ProducerNameText.gameObject.SetActive(false);
		MusicNameText.gameObject.SetActive(false);
		EditButton.gameObject.SetActive(false);
		PauseText.SetActive(false);
		leftAddButton.gameObject.SetActive(false);
		RightAddButton.gameObject.SetActive(false);
		plate.SetActive(false);
		selectIcon.SetActive(false);
		PauseButton.SetActive(false);ReStartButton.SetActive(false);ContinueButton.SetActive(false);
		playButton.gameObject.SetActive(false);
		backMenuButton.SetActive(false);
		musicBackGround.SetActive(false);

		/*初期化終了*/
		//全ボタンを操作できないようにする
		playButton.interactable = false;
		leftAddButton.interactable = false;
		RightAddButton.interactable = false;
		EditButton.interactable = false;
		OptionButton.interactable = false;

		// The quit panel starts collapsed to width 0 and height 200, and its texts start
		// invisible; SELECTION grows it to width 500.
		RectTransform backGroundTransform = GameExitArea.GetComponent<RectTransform>();
		backGroundTransform.sizeDelta = new Vector2(0, 200);
		Transform QuitButtonTrans = GameExitArea.transform.Find("QuitButton").Find("Text");
		Transform StayButtonTrans = GameExitArea.transform.Find("StayButton").Find("Text");
		Transform textTrans = GameExitArea.transform.Find("Text");
		selectAlpha = QuitButtonTrans.GetComponent<Text>().color;
		selectAlpha.a = 0.0f;
		QuitButtonTrans.GetComponent<Text>().color = selectAlpha;
		StayButtonTrans.GetComponent<Text>().color = selectAlpha;
		textTrans.GetComponent<Text>().color = selectAlpha;
		GameExitArea.SetActive(false);

		// Option controls stay off until the panel finishes sliding in, so nothing can change
		// mid-slide.
		ModeUpButton.interactable = false;
		ModeDownButton.interactable = false;
		effectUpButton.interactable = false;
		effectDownButton.interactable = false;
		speedUpButton.interactable = false;
		speedDownButton.interactable = false;
		MapUpButton.interactable = false;
		MapDownButton.interactable = false;
		delaySlider.interactable = false;
		globalVolumeSlider.interactable = false;
		OptionBackButton.interactable = false;
		EQButton.interactable = false;

		// The options panel rests at x 560 and slides to -400 when opened; 560 is also the value
		// the close slide stops at.
		OptionAera.transform.GetComponent<RectTransform>().localPosition=new Vector3(560f,0f,0f);
		OptionAera.SetActive(false);

		// Android gets 30 fps, 2x anti-aliasing and a screen that never sleeps; other platforms
		// get 60 fps with vsync and 8x anti-aliasing.
		if (Application.platform == RuntimePlatform.Android)
		{
			Application.targetFrameRate = 30;
			QualitySettings.antiAliasing = 2;

			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
		else {
			Application.targetFrameRate = 60;
			QualitySettings.vSyncCount = 1;
			QualitySettings.antiAliasing = 8;
		}

	}
	
	// Use this for initialization
	void Start () {
		// Fills the score, rank and level labels for the first song. DelayChange and VolumeChange
		// then push the sliders' start values into DropDelayFactor, the mixer and the labels.
		checkScoreMap();
		DelayChange();
		VolumeChange();
	}
	
	/*毎フレーム*/
	void Update () {
		// All per-frame animation and timed state changes happen in textFade.
		textFade();
	}

	void MapSumCheck()
	{
		String dataPath = Application.dataPath + "/Resources/Maps/";
		DirectoryInfo info = new DirectoryInfo(dataPath);
		// GetFiles with only a pattern counts the top folder alone, and it throws if the folder
		// does not exist.
		MapSum = info.GetFiles("*.csv").Length;
	}


	/// <summary>
	/// Refreshes the labels of the selected song. Score and rank come from the CSV row chosen by
	/// Settings.curSelectAudioNum and MapFactor; icon, names and level come from curSelectNum.
	/// </summary>
	void checkScoreMap(){
		String fileName = "Score#";
		String path = Application.persistentDataPath + fileName + ".csv";
		// When the file exists and nothing is loaded yet, this fills ScoreMap. The next block then
		// sees it as non-null and reads the file again, so the labels always come from a fresh
		// read.
		if(File.Exists(path)==true && ScoreMap==null){
			ScoreMap = new List<List<string>>();
			ScoreMap = nodeCreater.csvReader.readCSVbyCustom(fileName);
		}
		if(File.Exists(path)==true && ScoreMap!=null){
			ScoreMap = nodeCreater.csvReader.readCSVbyCustom(fileName);
			// Column 1 is the score and column 2 the rank; a custom chart of song 3 reads row 3 +
			// 7 = 10.
			ScoreText.GetComponent<Text>().text = "Score : "+ ScoreMap[Settings.curSelectAudioNum+ 7*MapFactor][1];
			RankText.GetComponent<Text>().text = ScoreMap[Settings.curSelectAudioNum+ 7*MapFactor][2];
		}
		else {
			// Without a score file the labels show zeros and an empty rank.
			ScoreText.GetComponent<Text>().text = "Score : 000000";
			RankText.GetComponent<Text>().text = String.Empty;
		}
		selectIcon.GetComponent<Image>().sprite = selectSpriteList[curSelectNum];
		MusicNameText.text = MusicNameList[curSelectNum];
		ProducerNameText.text = producerNameList[curSelectNum];

		LevelText.GetComponent<Text>().text = "LV "+LevelList[curSelectNum].ToString();
	}

	/// <summary>
	/// Called with a finished play's score and rank. It updates or creates the 14-row table, writes
	/// the whole table to the CSV, then sends itself "Score" to enter the SCORE state.
	/// </summary>
	public void scoreCheck(int score,string rank){
		String fileName = "Score#";
		String path = Application.persistentDataPath + fileName + ".csv";
		if(File.Exists(path)==true && ScoreMap != null){
			// A stored row is replaced only by a higher score in Player mode. The stored value
			// goes through int.Parse, which throws on a non-numeric cell.
			if(score > int.Parse(ScoreMap[Settings.curSelectAudioNum+ 7*MapFactor][1])
				&& settings.autoplay==false){
				ScoreMap[Settings.curSelectAudioNum+ 7*MapFactor][1] = score.ToString();
				ScoreMap[Settings.curSelectAudioNum+ 7*MapFactor][2] = rank;
			}
		}
		else {
			// With no file or no loaded table, a new table is built. For i = 9, num is 2, so that
			// row's id is 9088 + 2 = 9090; rows i and i + 7 share one id.
			ScoreMap = new List<List<string>>();
			for (int i=0;i<14;i++){
				List<string> scoreState = new List<string>();
				int num = i;
				if(num >6){num = i-7;}
				int musicId = 9088+num;
				scoreState.Add(musicId.ToString());
				// Only the row of this song and chart kind gets this play's score. All other
				// rows start at 000000 with an empty rank.
				if(i == Settings.curSelectAudioNum+ 7*MapFactor
					&& settings.autoplay == false){
					scoreState.Add(score.ToString());
					scoreState.Add(rank);
				}
				else {
					scoreState.Add("000000");
					scoreState.Add(String.Empty);
				}
				ScoreMap.Add(scoreState);
			}
		}

		// The table is written back even when the score was not higher.
		cSVwriter.WriteCSV(ScoreMap,fileName);
		MessageGetter("Score");
	}

	public void DelayChange()
	{
		// The cast truncates, so a slider value of 25.7 gives 25 and the label reads 2.5%.
		DropDelayFactor= (int)delaySlider.value;
		DelayText.text="DropDelay : "+ DropDelayFactor*0.1f + "%";
	}

	/// <summary>
	/// Maps the slider value to mixer decibels in three linear pieces and writes a 0 to 100 percent
	/// label.
	/// </summary>
	public void VolumeChange()
	{
		float sliderVal= globalVolumeSlider.value;
		float sliderToVolume = sliderVal;

		// The cast binds before the multiply: -20.6 becomes -20, then -10. The pieces meet: -40
		// gives -20 in both branches, and -60 gives -40 in both.
		if(sliderToVolume >=-40f)
		{
			sliderToVolume = (int)sliderToVolume*0.5f;
		}
		else if(sliderToVolume<-40f && sliderToVolume>=-60f)
		{
			sliderToVolume = (int)(sliderToVolume+20f);
		}
		else if(sliderToVolume<-60f)
		{
			// Below -60 the slope doubles: -70 gives -40 + (-10 × 2) = -60, and -80 gives -80.
			sliderToVolume = (int)(-40f+ (sliderToVolume+60f)*2f);
		}

		MasterMixer.SetFloat("masterVol",sliderToVolume);
		sliderToVolume = 0f;
		// The label is computed from the raw slider value: -40 gives 100 - 50 = 50%, -80 gives 0%
		// and 0 gives 100%.
		string percentageString = (100f+ sliderVal*10/8).ToString("F0")+"%";

		VolumeText.text="Volume : "+ percentageString;
	}

	/// <summary>
	/// Flips settings.EQMode and shows or hides the first object of meshMerger.meshFiltersObj to
	/// match; the label turns white when on and grey when off.
	/// </summary>
	public void EQChange(){
		settings.EQMode = !settings.EQMode;
		if(settings.EQMode){
			EQText.text = "EQ ON";
			EQText.color = new Color(1f,1f,1f,255f);
			meshMerger.meshFiltersObj[0].SetActive(true);
		}
		else {
			EQText.text = "EQ OFF";
			EQText.color = new Color(0.5f,0.5f,0.5f,255f);
			meshMerger.meshFiltersObj[0].SetActive(false);

		}
	}

	/// <summary>
	/// Steps by 0.5 and wraps: 8 + 0.5 = 8.5 is above 8 and goes to 1; 1 - 0.5 = 0.5 is below 1 and
	/// goes to 8. The label refreshes on the next SELECTION frame.
	/// </summary>
	public void SpeedControl(bool Up){
		if(Up){
			NodeSpeedFactor+=0.5f;
			if(NodeSpeedFactor > 8f){
				NodeSpeedFactor = 1f;
			}
		}
		else {
			NodeSpeedFactor-=0.5f;
			if(NodeSpeedFactor<1f){
				NodeSpeedFactor = 8f;
			}
		}
	}

	/// <summary>
	/// Acts only during GAMING and ignores pauseStatus. MessageGetter must run while the state is
	/// still GAMING, because its GamePause branch shows the overlay only in that state; it already
	/// sets PAUSE.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if(GameState == (int)StateEnum.GAMING){
			MessageGetter("GamePause");
			settings.MessageGetter("GamePause");
			nodeCreater.MessageGetter("Pause");
			GameState = (int)StateEnum.PAUSE;
		}
	}

	/// <summary>
	/// Dispatches on exact message strings; unknown strings, and known ones arriving in the wrong
	/// state, do nothing.
	/// </summary>
	public void MessageGetter(string message)
	{
		if(message == "GameStart")
		{
			// The LOGIN branch of textFade fades the start prompt out over 0.8 s from this reset.
			curTime = 0f;
			GameState = (int)StateEnum.LOGIN;
			StartButton.GetComponent<Button>().interactable = false;
		}
		else if (message == "LeftAdd" )
		{
			// Song switching is allowed only while settings.curGameState equals GAMEPRE; going
			// left from 0 wraps to 6.
			if(settings.curGameState==(int)StateEnum.GAMEPRE)
			{
				 
				if(curSelectNum > 0){
						curSelectNum --;
				}else{
					curSelectNum = selectSpriteList.Length-1;
				}
				
				// A new song falls back to the default chart, because a custom chart is looked up
				// per clip in MapControl.
				MapText.text = "Map : "+"Default";
				MapCount = String.Empty;
				MapFactor = 0;
				checkScoreMap();
			}
		}
		else if (message == "RightAdd" )
		{
			if(settings.curGameState==(int)StateEnum.GAMEPRE)
			{
				if( curSelectNum < (selectSpriteList.Length-1)){
					curSelectNum ++;
				}else{			
					curSelectNum = 0;
				}
				 
				MapText.text = "Map : "+"Default";
				MapCount = String.Empty;
				MapFactor = 0;
				checkScoreMap();
			}
		}
		else if(message=="Option" && GameState == (int)StateEnum.SELECTION && optionOn==false)
		{
			AeraDeltaTime = 0f;
			optionOn = true;
			OptionAera.SetActive(true);
			leftAddButton.interactable = false;RightAddButton.interactable = false;playButton.interactable = false;
			EditButton.interactable = false;OptionButton.interactable = false;
			OptionBackButton.interactable = false;
			EQButton.interactable = false;
		}
		else if(message == "OptionBack" && GameState == (int)StateEnum.SELECTION && optionOn == true)
		{
			AeraDeltaTime = 0f;
			optionOn = false;
			leftAddButton.interactable = false;RightAddButton.interactable = false;playButton.interactable = false;
			EditButton.interactable = false;OptionButton.interactable = false;
			OptionBackButton.interactable = false;
			EQButton.interactable = false;
		}
		else if(message == "Play")
		{
			// The state moves to LOAD only from SELECTION; when ReStart calls this from PAUSE, the
			// state is left for ReStart to set.
			if(GameState == (int)StateEnum.SELECTION)
			{
				GameState = (int)StateEnum.LOAD;
			}
			
			char[] delimiterChars = { '#'};
			// The '#' is trimmed from the ends of the current icon's sprite name to form the
			// background sprite path. The background starts at alpha 0 for the LOAD fade-in.
			String backGroundPath = "Sprites/"+ selectIcon.GetComponent<Image>().sprite.name.Trim(delimiterChars);
			musicBackGround.GetComponent<Image>().sprite = Resources.Load<Sprite>(backGroundPath);
			Color colorAlpha = musicBackGround.GetComponent<Image>().color;
			colorAlpha.a = 0.0f;
			musicBackGround.GetComponent<Image>().color = colorAlpha;
			musicBackGround.SetActive(true);

			curTime = 0f;
			EditButton.gameObject.SetActive(false);
			OptionButton.gameObject.SetActive(false);
			leftAddButton.gameObject.SetActive(false);
			RightAddButton.gameObject.SetActive(false);
			speedText.gameObject.SetActive(false);
			ModeText.gameObject.SetActive(false);
			EffectText.gameObject.SetActive(false);
			ProducerNameText.gameObject.SetActive(false);
			MapText.gameObject.SetActive(false);
			MusicNameText.gameObject.SetActive(false);
			
			// Publishes the tempo of the chosen song.
			curBPM = musicBPMList[curSelectNum];
			playButton.interactable = false;
			leftAddButton.interactable = false;
			RightAddButton.interactable = false;
			EditButton.interactable = false;
			OptionButton.interactable = false;
		}
		else if(message == "loadComplete")
		{
			if(audioSource.clip == null)
			{
				audioSource.clip = (AudioClip)Resources.Load("Sounds/Pause");
			}else{
				Resources.UnloadAsset(audioSource.clip);
				audioSource.clip = (AudioClip)Resources.Load("Sounds/Pause");
			}
			plate.SetActive(false);
			musicBackGround.SetActive(false);
			playButton.gameObject.SetActive(false);
			selectIcon.SetActive(false);
			backGround.SetActive(false);
			PauseButton.SetActive(true);

			// Icon and plate go back to alpha 0 so the next GAMEPRE fade can raise them again.
			Color colorAlpha = selectIcon.GetComponent<Image>().color;
			colorAlpha.a = 0f;
			selectIcon.GetComponent<Image>().color = colorAlpha;
			colorAlpha = plate.GetComponent<Image>().color;
			colorAlpha.a = 0f;
			plate.GetComponent<Image>().color = colorAlpha;

			// A load that completes while paused runs the restart path; otherwise play begins.
			if(GameState==(int)StateEnum.PAUSE){
				MessageGetter("ReStart");
			}else
				GameState = (int)StateEnum.GAMING;
		}
		else if(message == "Score")
		{
			// The SCORE frame pulses the back text from here, starting from curTime 0.
			GameState = (int)StateEnum.SCORE;
			curTime=0f;
			Vector3 conVec = new Vector3(0, -190f, 0);
			// The back button sits at y -190 on the score screen and y -150 on the pause overlay.
			backMenuButton.transform.localPosition = conVec;
			backMenuButton.SetActive(true);
		}
		else if(message == "GamePause")
		{
			if(GameState == (int)StateEnum.GAMING){
				// Plays the pause sound loaded when loading completed.
				audioSource.Play();
				PauseButton.SetActive(false);
				backGround.SetActive(true);
				ReStartButton.SetActive(true);ContinueButton.SetActive(true);
				PauseText.SetActive(true);
				Vector3 conVec = new Vector3(0, -150f, 0);
				backMenuButton.transform.localPosition = conVec;
				Color curColor = BackText.color;
				curColor.a= 1f;
				BackText.color = curColor; 
				backMenuButton.SetActive(true);
				GameState = (int)StateEnum.PAUSE;
			}
		}
		else if(message == "ReStart")
		{
			// Works only from PAUSE. It hides the overlay and calls Play, which resets the load
			// visuals and curBPM but leaves the state alone, so GAMING is set after it.
			if(GameState == (int)StateEnum.PAUSE){
				PauseButton.SetActive(true);
				backGround.SetActive(false);
				ReStartButton.SetActive(false);ContinueButton.SetActive(false);
				PauseText.SetActive(false);
				Color curColor = BackText.color;
				curColor.a= 0f;
				BackText.color = curColor; 
				backMenuButton.SetActive(false);
				MessageGetter("Play");
				GameState = (int)StateEnum.GAMING;
			}
		}
		else if(message =="Continue"){
			// Same overlay teardown as ReStart without reloading, returning straight to GAMING.
			if(GameState == (int)StateEnum.PAUSE){
				PauseButton.SetActive(true);
				backGround.SetActive(false);
				ReStartButton.SetActive(false);ContinueButton.SetActive(false);
				PauseText.SetActive(false);
				Color curColor = BackText.color;
				curColor.a= 0f;
				BackText.color = curColor; 
				backMenuButton.SetActive(false);
				GameState = (int)StateEnum.GAMING;
			}
		}
		else if(message == "BackToMenu")
		{
			// Swaps the clip to the play sound and brings back the selection UI. GAMEPRE then
			// re-runs the fade-in and re-enables the buttons.
			if(audioSource.clip == null)
			{
				audioSource.clip = (AudioClip)Resources.Load("Sounds/play");
			}else{
				Resources.UnloadAsset(audioSource.clip);
				audioSource.clip = (AudioClip)Resources.Load("Sounds/play");
			}
			plate.SetActive(true);
			playButton.gameObject.SetActive(true);
			selectIcon.SetActive(true);
			backGround.SetActive(true);
			leftAddButton.gameObject.SetActive(true);
			RightAddButton.gameObject.SetActive(true);
			ContinueButton.SetActive(false);ReStartButton.SetActive(false);
			PauseText.SetActive(false);
			speedText.gameObject.SetActive(true);
			ModeText.gameObject.SetActive(true);
			EffectText.gameObject.SetActive(true);
			ProducerNameText.gameObject.SetActive(true);
			MapText.gameObject.SetActive(true);
			MusicNameText.gameObject.SetActive(true);
			PauseButton.SetActive(false);
			EditButton.gameObject.SetActive(true);OptionButton.gameObject.SetActive(true);
			GameState = (int)StateEnum.GAMEPRE;
			curTime = 0f;
			// Refreshes the score labels with any result just written.
			checkScoreMap();

		}else if(message == "QuitGame"){
			// On Android the process is killed outright; elsewhere Application.Quit is used.
			if(Application.platform == RuntimePlatform.Android){
				Process.GetCurrentProcess().Kill();
			}
			else {
				Application.Quit();
			}
		}
		else if(message == "StayGame"){
			// Locks the quit buttons at once; clearing isExitMode makes SELECTION shrink the panel
			// and then re-enable the menu.
			GameExitArea.transform.Find("QuitButton").GetComponent<Button>().interactable = false;
			GameExitArea.transform.Find("StayButton").GetComponent<Button>().interactable = false;
			isExitMode= false;
		}
	}

	/// <summary>
	/// With two modes, up and down both toggle between them. AutoPlay sets settings.autoplay, and
	/// scoreCheck then keeps the result out of the score table.
	/// </summary>
	public void LineModeChange(bool Up){
		if(Up){
			CurLineMode+=1;
			if(CurLineMode>1){
				 CurLineMode=0;
			}
		}
		else{
			CurLineMode-=1;
			if(CurLineMode<0){
				 CurLineMode=1;
			}
		}

		switch(CurLineMode)
		{
			case 0:
			ModeText.text = "Mode : Player";
			settings.autoplay = false;
			break;
			case 1:
			ModeText.text = "Mode : AutoPlay";
			settings.autoplay = true;
			break;
		}
	}

	/// <summary>
	/// Cycles 0 to 3 with wrap-around. Only Fade (3) sets nodeCreater.NodeEffectFade; Mirror and
	/// Random change only the label and CurEffect.
	/// </summary>
	public void EffectChange(bool Up){
		if(Up){
			CurEffect+=1;
			if(CurEffect > 3){
				 CurEffect=0;
			}
		}
		else{
			CurEffect-=1;
			if(CurEffect < 0){
				 CurEffect=3;
			}
		}

		switch(CurEffect)
		{
			case 0:
			EffectText.text = "Effect : None";
			nodeCreater.NodeEffectFade = false;
			break;
			case 1:
			EffectText.text = "Effect : Mirror";
			nodeCreater.NodeEffectFade = false;
			break;
			case 2:
			EffectText.text = "Effect : Random";
			nodeCreater.NodeEffectFade = false;
			break;
			case 3:
			EffectText.text = "Effect : Fade";
			nodeCreater.NodeEffectFade = true;
			break;
			
		}
	}

	/// <summary>
	/// With two chart kinds, up and down both toggle MapFactor. Custom is kept only if a file named
	/// after the current clip plus "1" exists in persistentDataPath; otherwise the method falls
	/// back to the default chart.
	/// </summary>
	public void MapControl(bool Up)
	{
		
		if(Up)
		{ 
			MapFactor+=1;
			if(MapFactor >1){
				MapFactor = 0;
			}
			
			if(MapFactor==1)
			{
		        string curMap = Settings._audiosource.clip.name + "1";
				String path = Application.persistentDataPath + curMap + ".csv";
				if(File.Exists(path)==true){
					MapText.text = "Map : "+"Custom";
					MapCount = "1";
				}
			    else{
			    	MapText.text = "Map : "+"Default";
					MapCount = String.Empty;
					MapFactor = 0;
			    }

			}
			else
			{
				MapCount = String.Empty;
				MapText.text = "Map : "+"Default";
			}
		}
		else
		{
			MapFactor-=1;
			if(MapFactor<0){
				MapFactor = 1;
			}

			if(MapFactor==1)	
			{	
		        string curMap = Settings._audiosource.clip.name + "1";
				String path = Application.persistentDataPath + curMap + ".csv";
				if(File.Exists(path)==true){
					MapText.text = "Map : "+"Custom";
					MapCount = "1";
				}
			    else{
			    	MapText.text = "Map : "+"Default";
					MapCount = String.Empty;
					MapFactor = 0;
					
			    }	

			}
			else
			{
				MapCount = String.Empty;
				MapText.text = "Map : "+"Default";
			}
		}
		// Reloads the score and rank labels for the newly chosen row.
		checkScoreMap();
	}

	/*文字のフェードインアウト*/
	void textFade()
	{
		
		Color colorAlpha = StartText.color;
		// curTime advances before the state branches, so every phase sees the time including this
		// frame.
		curTime+=Time.deltaTime;
		

		// Pulses the start prompt between alpha 0.8 and 0.2 over 1.3 s each way. Lerp clamps its
		// rate to 1, so the alpha reaches the end value exactly and the direction flips.
		if(GameState==(int)StateEnum.LOGO)
		{
			float curTimeRate = curTime/1.3f;
			if(fade){
					colorAlpha.a = Mathf.Lerp( 0.8f, 0.2f, curTimeRate );
					StartText.color = colorAlpha;
					if(colorAlpha.a <= 0.2f)
					{
						fade = !fade;curTime =0f;
					}
			}else{
					colorAlpha.a = Mathf.Lerp( 0.2f, 0.8f, curTimeRate );
					StartText.color = colorAlpha;
					if(colorAlpha.a >= 0.8f)
					{
						fade = !fade;curTime =0f;
					}	
			}
		}
		else if(GameState==(int)StateEnum.LOGIN)
		{
			// Unloads the menu-hit clip once it has finished playing; the check repeats every
			// frame of this state.
			if(!audioSource.isPlaying){
				Resources.UnloadAsset(audioSource.clip);
			}
			// Over 0.8 s the prompt fades out while its parent grows from scale 1 to 1.3; at alpha
			// 0 the selection UI appears and GAMEPRE begins.
			float curTimeRate = curTime/0.8f;
			
			colorAlpha.a = Mathf.Lerp( 1f, 0f, curTimeRate );
			StartText.color = colorAlpha;

			//scaleを少しずつ大きくしていく。
			Vector3 localScale = StartText.transform.parent.localScale;
			float scaleVal = Mathf.Lerp( 1f, 1.3f, curTimeRate );
			localScale.x = scaleVal;
			localScale.y = scaleVal;
			StartText.transform.parent.localScale = localScale;
			
			if(colorAlpha.a <= 0f)
			{
					ProducerNameText.gameObject.SetActive(true);
					StartButton.gameObject.SetActive(false);
					MusicNameText.gameObject.SetActive(true);
					leftAddButton.gameObject.SetActive(true);
					RightAddButton.gameObject.SetActive(true);
					selectIcon.SetActive(true);
					playButton.gameObject.SetActive(true);
					plate.SetActive(true);
					EditButton.gameObject.SetActive(true);
					OptionButton.gameObject.SetActive(true);
					curTime = 0f;
					GameState = (int)StateEnum.GAMEPRE;
			}
		}
		else if(GameState == (int)StateEnum.GAMEPRE)
		{
			// Fades every selection element in over 0.8 s; the rank and level backgrounds stop at
			// 0.6. Each element runs only while below its target, so an element already visible
			// stays as it is.
			var curTimeRate = curTime /0.8f;

			// Restores the play button's label and its 140 by 100 size after LOAD set "Loading..."
			// and 250 by 120.
			if(PlayText.text != "Play" )
			{
				PlayText.text = "Play";
				playButton.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(140f,100f);
			}
			// Fades out the back text left visible by the pause or score screen.
			if(BackText.color.a >0)
			{
				Color textAlpha = BackText.color;
				textAlpha.a = Mathf.Lerp(1,0,curTimeRate);
				BackText.color = textAlpha;
			}
			if(selectIcon.GetComponent<Image>().color.a<1f)
			{
				Color SelectIconAlpha = selectIcon.GetComponent<Image>().color;
				SelectIconAlpha.a = Mathf.Lerp(0, 1, curTimeRate);
				selectIcon.GetComponent<Image>().color = SelectIconAlpha;
			}
			if(plate.GetComponent<Image>().color.a<1f)
			{
				Color plateAlpha = plate.GetComponent<Image>().color;
				plateAlpha.a = Mathf.Lerp(0, 1, curTimeRate);
				plate.GetComponent<Image>().color = plateAlpha;
			}
			if(PlayText.color.a<1)
			{
				Color textAlpha2 = PlayText.color;
				textAlpha2.a = Mathf.Lerp(0,1,curTimeRate);
				PlayText.color = textAlpha2;
			}
			if(ProducerNameText.color.a<1)
			{
				Color textAlpha3 = ProducerNameText.color;
				textAlpha3.a = Mathf.Lerp(0,1,curTimeRate);
				ProducerNameText.color = textAlpha3;
			}
			if(EditModeText.color.a<1)
			{

				Color textAlpha4 = EditModeText.color;
				textAlpha4.a = Mathf.Lerp(0,1,curTimeRate);
				EditModeText.color = textAlpha4;
			}
			if(OptionText.color.a<1)
			{
				Color textAlpha5 = OptionText.color;
				textAlpha5.a = Mathf.Lerp(0,1,curTimeRate);
				OptionText.color = textAlpha5;
			}
			if(speedText.color.a<1)
			{
				Color textAlpha5 = speedText.color;
				textAlpha5.a = Mathf.Lerp(0,1,curTimeRate);
				speedText.color = textAlpha5;
			}
			if(ModeText.color.a<1)
			{
				Color textAlpha5 = ModeText.color;
				textAlpha5.a = Mathf.Lerp(0,1,curTimeRate);
				ModeText.color = textAlpha5;
			}
			if(EffectText.color.a<1)
			{
				Color textAlpha5 = EffectText.color;
				textAlpha5.a = Mathf.Lerp(0,1,curTimeRate);
				EffectText.color = textAlpha5;
			}
			if(MapText.color.a<1)
			{
				Color textAlpha5 = MapText.color;
				textAlpha5.a = Mathf.Lerp(0,1,curTimeRate);
				MapText.color = textAlpha5;
			}
			if(MusicNameText.color.a<1)
			{
				Color textAlpha5 = MusicNameText.color;
				textAlpha5.a = Mathf.Lerp(0,1,curTimeRate);
				MusicNameText.color = textAlpha5;
			}
			if(leftAddButton.GetComponent<Image>().color.a<1)
			{
				Color buttonAlpha5 = leftAddButton.GetComponent<Image>().color;
				buttonAlpha5.a = Mathf.Lerp(0,1,curTimeRate);
				leftAddButton.GetComponent<Image>().color = buttonAlpha5;
			}
			if(RightAddButton.GetComponent<Image>().color.a<1)
			{
				Color buttonAlpha5 = RightAddButton.GetComponent<Image>().color;
				buttonAlpha5.a = Mathf.Lerp(0,1,curTimeRate);
				RightAddButton.GetComponent<Image>().color = buttonAlpha5;
			}
			if(RankAera.GetComponent<Image>().color.a<0.6f
				&& RankAera.activeSelf){
				Color textAlpha6 = RankAera.GetComponent<Image>().color;
				textAlpha6.a = Mathf.Lerp(0,0.6f,curTimeRate);
				RankAera.GetComponent<Image>().color = textAlpha6;
			}
			if(LevelAera.GetComponent<Image>().color.a<0.6f
				&& LevelAera.activeSelf){
				Color textAlpha6 = LevelAera.GetComponent<Image>().color;
				textAlpha6.a = Mathf.Lerp(0,0.6f,curTimeRate);
				LevelAera.GetComponent<Image>().color = textAlpha6;
			}
			if(ScoreText.GetComponent<Text>().color.a<1
				&& RankAera.activeSelf==true){
				Color textAlpha6 = ScoreText.GetComponent<Text>().color;
				textAlpha6.a = Mathf.Lerp(0,1f,curTimeRate);
				ScoreText.GetComponent<Text>().color = textAlpha6;
			}
			if(RankText.GetComponent<Text>().color.a<1
				&& RankAera.activeSelf==true){
				Color textAlpha6 = RankText.GetComponent<Text>().color;
				textAlpha6.a = Mathf.Lerp(0,1f,curTimeRate);
				RankText.GetComponent<Text>().color = textAlpha6;
			}
			if(LevelText.GetComponent<Text>().color.a<1
				&& LevelText.activeSelf){
				Color textAlpha6 = LevelText.GetComponent<Text>().color;
				textAlpha6.a = Mathf.Lerp(0,1f,curTimeRate);
				LevelText.GetComponent<Text>().color = textAlpha6;
			}
			// The plate spins at 120 degrees per second in GAMEPRE and in SELECTION.
			plate.GetComponent<RectTransform>().Rotate(new Vector3(0, 0, Time.deltaTime * 120f));
			
			// SELECTION begins only when the play text, plate and icon have faded in and no sound
			// is playing. The buttons unlock at that moment and the clip becomes the play sound.
			if(PlayText.color.a >= 0.8f)
			{
				if(plate.GetComponent<Image>().color.a >= 1f)
				{
					if(selectIcon.GetComponent<Image>().color.a>=1f
					&& audioSource.isPlaying == false){
						playButton.interactable = true;
						leftAddButton.interactable = true;
						RightAddButton.interactable = true;
						EditButton.interactable = true;
						OptionButton.interactable = true;
						if(!audioSource.isPlaying){
							Resources.UnloadAsset(audioSource.clip);
							audioSource.clip = (AudioClip)Resources.Load("Sounds/play");
						}
						
						GameState = (int)StateEnum.SELECTION;
						curTime = 0f;

					}
				}
				
			}
		}
		else if(GameState == (int)StateEnum.SELECTION)
		{
			// Rewrites the speed label with one decimal only when the value changed.
			if(curSpeed != NodeSpeedFactor){
				curSpeed = NodeSpeedFactor;
				speedText.text = "Speed : "+ curSpeed.ToString("f1");
			}
			var curTimeRate = curTime /1.3f;
			Color textAlpha = PlayText.color;
			if(fade){
					// Pulses the play text between 1 and 0.2 over 1.3 s each way, sharing the fade
					// flag with the other pulses.
					textAlpha.a = Mathf.Lerp( 1f, 0.2f, curTimeRate );
					PlayText.color = textAlpha;
					if(textAlpha.a <= 0.2f)
					{
						fade = !fade;curTime =0f;
					}
			}else{
					textAlpha.a = Mathf.Lerp( 0.2f, 1f, curTimeRate );
					PlayText.color = textAlpha;
					if(textAlpha.a >= 1f)
					{
						fade = !fade;curTime =0f;
					}	
			}

			plate.GetComponent<RectTransform>().Rotate(new Vector3(0, 0, Time.deltaTime * 120f));

			// The quit panel's texts are looked up again every frame by fixed names.
			Transform QuitButtonTrans = GameExitArea.transform.Find("QuitButton").Find("Text");
			Transform StayButtonTrans = GameExitArea.transform.Find("StayButton").Find("Text");
			Transform textTrans = GameExitArea.transform.Find("Text");

			/*Gameend時の処理*/			
			if(Input.GetKeyDown(KeyCode.Escape)
				&& OptionAera.activeSelf==false
				&& GameExitArea.activeSelf==false
				){
				isExitMode = true;

				playButton.interactable = false;
				leftAddButton.interactable = false;
				RightAddButton.interactable = false;
				EditButton.interactable = false;
				OptionButton.interactable = false;
				GameExitArea.SetActive(true);
			}

			if(isExitMode && (OptionAera.activeSelf==false) ){
				if(GameExitArea.GetComponent<RectTransform>().sizeDelta.x < 500f && GameExitArea.activeSelf){


					// Grows the panel from width 0 to 500 over 0.33 s with its texts fading in: at
					// 0.165 s the rate is 0.5 and the width is 250. The timer advances after use,
					// so the first frame draws width 0.
					var aeraTimeRate = AeraDeltaTime /0.33f;
					var sizeLimitRate = Mathf.Lerp(0f, 500f, aeraTimeRate);
					var buttonsizeLimitRate = new Vector2(sizeLimitRate,200);
					textAlpha = QuitButtonTrans.GetComponent<Text>().color;
					textAlpha.a = Mathf.Lerp(0f, 1f, aeraTimeRate);
					QuitButtonTrans.GetComponent<Text>().color = textAlpha;
					StayButtonTrans.GetComponent<Text>().color = textAlpha;
					textTrans.GetComponent<Text>().color = textAlpha;

					GameExitArea.GetComponent<RectTransform>().sizeDelta= buttonsizeLimitRate;

					AeraDeltaTime += Time.deltaTime;
					// At full width the size and alpha are set exactly, the quit and stay buttons
					// unlock, and the timer resets.
					if(GameExitArea.GetComponent<RectTransform>().sizeDelta.x >=500f)
					{
						GameExitArea.GetComponent<RectTransform>().sizeDelta = new Vector2(500f,200);
						textAlpha = QuitButtonTrans.GetComponent<Text>().color;
						textAlpha.a = 1f;
						QuitButtonTrans.GetComponent<Text>().color = textAlpha;
						StayButtonTrans.GetComponent<Text>().color = textAlpha;
						textTrans.GetComponent<Text>().color = textAlpha;

						GameExitArea.transform.Find("QuitButton").GetComponent<Button>().interactable = true;
						GameExitArea.transform.Find("StayButton").GetComponent<Button>().interactable = true;
						AeraDeltaTime=0f;
					}
				}
				
			}else  if(isExitMode==false && (OptionAera.activeSelf==false)){
				// Runs after StayGame: shrinks the panel from 500 to 0 over 0.33 s, then hides it
				// and unlocks the selection buttons.
				if(GameExitArea.GetComponent<RectTransform>().sizeDelta.x > 0f && GameExitArea.activeSelf){

					var aeraTimeRate = AeraDeltaTime /0.33f;
					var sizeLimitRate = Mathf.Lerp(500f, 0f, aeraTimeRate);
					var buttonsizeLimitRate = new Vector2(sizeLimitRate,200);
					textAlpha = QuitButtonTrans.GetComponent<Text>().color;
					textAlpha.a = Mathf.Lerp(1f, 0f, aeraTimeRate);
					QuitButtonTrans.GetComponent<Text>().color = textAlpha;
					StayButtonTrans.GetComponent<Text>().color = textAlpha;
					textTrans.GetComponent<Text>().color = textAlpha;

					GameExitArea.GetComponent<RectTransform>().sizeDelta= buttonsizeLimitRate;
					
					AeraDeltaTime += Time.deltaTime;
					if(GameExitArea.GetComponent<RectTransform>().sizeDelta.x <=0f)
					{
						GameExitArea.GetComponent<RectTransform>().sizeDelta = new Vector2(0f,200);
						textAlpha = QuitButtonTrans.GetComponent<Text>().color;
						textAlpha.a = 0f;
						QuitButtonTrans.GetComponent<Text>().color = textAlpha;
						StayButtonTrans.GetComponent<Text>().color = textAlpha;
						textTrans.GetComponent<Text>().color = textAlpha;
						AeraDeltaTime=0f;
						GameExitArea.SetActive(false);

						playButton.interactable = true;
						leftAddButton.interactable = true;
						RightAddButton.interactable = true;
						EditButton.interactable = true;
						OptionButton.interactable = true;
					}
				}
			}

			/*OPTION時の処理*/
			if( optionOn && GameExitArea.activeSelf==false){
				// Slides the options panel from x 560 to -400 over 0.5 s; at 0.25 s the rate is
				// 0.5 and x is 80. On arrival every option control unlocks.
				if(OptionAera.transform.GetComponent<RectTransform>().localPosition.x > -400f && OptionAera.activeSelf){

					var aeraTimeRate = AeraDeltaTime /0.5f;
					var XposRate = Mathf.Lerp(560, -400f, aeraTimeRate);
					OptionAera.transform.GetComponent<RectTransform>().localPosition = new Vector3(XposRate,0f,0f);
					
					AeraDeltaTime += Time.deltaTime;
					if(OptionAera.transform.GetComponent<RectTransform>().localPosition.x <= -400f)
					{
						OptionAera.transform.GetComponent<RectTransform>().localPosition = new Vector3(-400f,0f,0f);
						ModeUpButton.interactable = true;
						ModeDownButton.interactable = true;
						effectUpButton.interactable = true;
						effectDownButton.interactable = true;
						speedUpButton.interactable = true;
						speedDownButton.interactable = true;
						MapUpButton.interactable = true;
						MapDownButton.interactable = true;
						delaySlider.interactable = true;
						globalVolumeSlider.interactable = true;
						OptionBackButton.interactable = true;
						EQButton.interactable = true;
						AeraDeltaTime=0f;
						
					}
				}
				
			}else  if(optionOn==false && GameExitArea.activeSelf==false){
				// The closing slide runs from -400 back to 560 over 0.5 s. It then deactivates the
				// panel and unlocks the selection buttons.
				if(OptionAera.transform.GetComponent<RectTransform>().localPosition.x < 560f && OptionAera.activeSelf){

					var aeraTimeRate = AeraDeltaTime /0.5f;
					var XposRate = Mathf.Lerp(-400, 560f  , aeraTimeRate);
					OptionAera.transform.GetComponent<RectTransform>().localPosition = new Vector3(XposRate,0f,0f);
					
					
					
					AeraDeltaTime += Time.deltaTime;
					if(OptionAera.transform.GetComponent<RectTransform>().localPosition.x >= 560f)
					{
						OptionAera.transform.GetComponent<RectTransform>().localPosition = new Vector3(560f,0f,0f);
						OptionAera.SetActive(false);
						OptionButton.interactable = true;
						leftAddButton.interactable = true;
						RightAddButton.interactable = true;
						EditButton.interactable = true;
						playButton.interactable = true;
						AeraDeltaTime=0f;
						
					}
				}
			}
	
		}
		else if(GameState==(int)StateEnum.LOAD)
		{
			// Unloads the clip once it has stopped, as in LOGIN.
			if(!audioSource.isPlaying){
					Resources.UnloadAsset(audioSource.clip);
			}

			if(musicBackGround.GetComponent<Image>().color.a <1f)
			{
				// Over 0.8 s the song background fades in while the play text, plate and icon fade
				// out together.
				var curTimeRate = curTime/0.8f;

					Color colorAlpha2 = musicBackGround.GetComponent<Image>().color;
					colorAlpha2.a = Mathf.Lerp( 0f, 1f, curTimeRate );
					musicBackGround.GetComponent<Image>().color = colorAlpha2;

					colorAlpha2 = PlayText.color;
					colorAlpha2.a = Mathf.Lerp(1f, 0f, curTimeRate);
					PlayText.color = colorAlpha2;

					colorAlpha2 = plate.GetComponent<Image>().color;
					colorAlpha2.a = Mathf.Lerp(1f, 0f, curTimeRate);
					plate.GetComponent<Image>().color = colorAlpha2;

					colorAlpha2 = selectIcon.GetComponent<Image> ().color;
					colorAlpha2.a = Mathf.Lerp(1f, 0f, curTimeRate);
					selectIcon.GetComponent<Image>().color = colorAlpha2;
					
			}
			
			if(musicBackGround.GetComponent<Image>().color.a>=1f)
			{
				// Once the background is opaque, the play button is enlarged once to 250 by 120
				// and its text restored to full alpha to show progress.
				if(playButton.transform.GetComponent<RectTransform>().sizeDelta 	!= new Vector2(250,120)){
					playButton.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(250f,120);
					Color FullAlpha = PlayText.color;
					FullAlpha.a = 1f;
					PlayText.color = FullAlpha;
				}

				// Progress is nodeCreater.fakeWaitTime out of 3.5 as a percent: 1.75 gives 50%.
				loadingProcess = nodeCreater.fakeWaitTime/3.5f*100f; 
				string processString = loadingProcess.ToString("F0")+"%";

				PlayText.text = "Loading...\n" +processString;
			}
		}
		else if(GameState==(int)StateEnum.SCORE)
		{
			// Pulses the back-to-menu text on the score screen between 1 and 0.2 over 1.3 s each
			// way.
			Color textAlpha = BackText.color;
			var curTimeRate = curTime /1.3f;
			if(fade){
					textAlpha.a = Mathf.Lerp( 1f, 0.2f, curTimeRate );
					BackText.color = textAlpha;
					if(textAlpha.a <= 0.2f)
					{
						fade = !fade;curTime =0f;
					}
			}else{
					textAlpha.a = Mathf.Lerp( 0.2f, 1f, curTimeRate );
					BackText.color = textAlpha;
					if(textAlpha.a >= 1f)
					{
						fade = !fade;curTime =0f;
					}	
			}
		}

	}
}
