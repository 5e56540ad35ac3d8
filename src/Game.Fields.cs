/*
 * Holds the state of the Game MonoBehaviour. Public fields are scene references that Unity fills
 * from scene or prefab data before the component runs: UI widgets, audio sources and clips,
 * particle systems, materials and prefabs. Private counters, flags, colors and tuning numbers take
 * their start values only from their initializers. Static members are reached through the Game
 * type and shared by every instance. The fields carry no logic of their own: Game's methods read
 * and write them, public arrays get their lengths from the Inspector, and most private collections
 * without initializers stay null until assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;



[Serializable]
public partial class Game : MonoBehaviour
{
	public Image TapOilIcon;

	/// <summary>
	/// Static, so one Menus object belongs to the type and is shared by every Game instance; its
	/// initializer runs on first use of Game. Unity's serializer doesn't store static fields, so no
	/// Inspector value replaces it.
	/// </summary>
	[NonSerialized]
	public static Menus Menu = new Menus ();

	/// <summary>
	/// These AudioSource fields do the playing. The AudioClip arrays further down only hold assets,
	/// which make sound once they are handed to one of these sources.
	/// </summary>
	public AudioSource BoostUsedSource;
	public AudioSource CriticalSource;
	public AudioSource ToolUpgradeSource;
	public AudioSource DynamiteSource;
	public AudioSource ExcavateSource;
	public Transform ExcavateCrate;

	public GameObject BossQuitButton;
	public ParticleSystem SmashParticles;
	public ParticleSystem SplashParticles;
	public ParticleSystem CriticalExplosion;
	public Material GrassFlashMat;
	/// <summary>
	/// Inspector-assigned prefab array: its length and element order come from scene data, so any
	/// index used against it must stay below the count set there.
	/// </summary>
	public GameObject[] BoostPrefabs;

	public GameObject ToolButtonsMenu;

	public Text OilRaidButtonText;

	public Texture2D[] ToolStrengthTextures;
	public Material ToolBlueMat;
	public Material ToolRedMat;

	public Sprite TradeBoostsSprite;

	public Text StoneSculptorRequirement;

	public GameObject BottomButtonArtifacts;

	public GameObject ArtifactsTapText;
	public GameObject StoneTapText;
	public GameObject Stone3DPanel;

	public Transform PopupFilmReel;
	public Texture2D[] BossTextures;
	public Material BossMat;
	public GameObject ToolUpgradeBuyNotification;
	public GameObject ToolUpgradeOreNotification;
	public Toggle CrewMottoPrivacy;
	public Button ToolHarden;
	public Button ToolResetButton;
	public GameObject BottomButtonTools;
	/// <summary>
	/// CrewMembersLimit and CrewIconsNumber are private and not marked SerializeField, so Unity
	/// doesn't serialize them. The 11 from each initializer is the runtime value, and changing it
	/// means editing this line rather than the Inspector.
	/// </summary>
	private int CrewMembersLimit = 11;
	private int CrewIconsNumber = 11;
	public GameObject NamingStoneStone;
	public GameObject ToolBoostNotification;
	public Text ToolUpgradeButtonTitle;
	public Button CrewCivSubmit;
	public InputField CrewCivInput;
	public Button PlunderExitButton;
	public Camera PlunderCamera;
	public GameObject PlunderMenu;
	public Text PlunderOil;
	public Text PlunderTitle;
	public Text OilGainedValue;
	public Text OilWinRatio;
	public Text OilTapText;
	public Sprite OilPumpSprite;
	public Sprite OilPumpPressedSprite;
	public Image OilPumpOpp;
	public Text OilTimer;
	public Text OilStolenValue;
	public RectTransform OilPipeBulge;
	public RectTransform OilPipeBulgePanel;
	public Text ArtifactSoloBackdropName;
	public Text ArtifactSoloBackdropOwners;
	public GameObject ArtifactSoloBackdrop;
	public Button ArtifactExcavateButton;
	public Text ArtifactExcavateCost;
	public Text TradeTraderBonusValue;
	public Text TradeTraderTimer;
	public GameObject TradeTrader;
	public Sprite TradeRateSprite;
	public Sprite TradeFacebookSprite;
	public Sprite TradeTwitterSprite;
	public GameObject TradeAdsRemoved;
	public Transform TradePanel;
	public Transform Shovel;
	/// <summary>
	/// Button arrays such as this one are filled in the Inspector, so code that reads them by
	/// position depends on the element order set there.
	/// </summary>
	public Button[] ToolCategoryTabs;
	public GameObject ToolToolsMenu;
	public GameObject ToolBoostsMenu;
	public GameObject TapPowerupsMenu;
	/// <summary>
	/// PowerupButtons, PowerupButtonImages, PowerupButtonBases and PowerupButtonTimers are four
	/// separate Inspector arrays, each sized independently in scene data.
	/// </summary>
	public Button[] PowerupButtons;
	public Image[] PowerupButtonImages;
	public Image[] PowerupButtonBases;
	public Text[] PowerupButtonTimers;
	public GameObject ArtifactsOwnedMenu;
	public GameObject ArtifactsExcavateMenu;
	public GameObject Artifact3DPanel;
	public Text ArtifactsCollectedRegular;
	public Text ArtifactsCollectedShiny;
	public Text ArtifactsFormula;
	public Text ArtifactsPower;
	public InputField CrewChatInput;
	public GameObject CrewChatMessageObject;
	public Camera CameraUI;
	public GameObject CrewRow;
	public GameObject TradeRow;
	public GameObject OilRow;
	public GameObject StatueRow;
	public Text StatueRowReq;
	public Button StatueRowButton;
	public GameObject ConquestRaidMenu;
	public GameObject OilMenu;
	public Button OilRaidButton;
	public VerticalLayoutGroup ConquestRaidAdjustAlign;
	public Text ConquestRaidCivName;
	public Text ConquestRaidRulerName;
	public Image ConquestRaidCrewIcon;
	public Text ConquestRaidCrewTag;
	public Button StoneStatueCompleteButton;
	public Button StoneSculptorPauseButton;
	public Sprite StoneSculptorPauseSprite;
	public Sprite StoneSculptorResumeSprite;
	public Image StoneSculptorPauseImage;
	public Text StoneSculptorPauseText;
	public GameObject StoneStatueInProgressMenu;
	public Text StoneStatueFormula;
	public Text StoneStatuePower;
	public Text StoneStatueCompletedValue;
	public Text StoneStatueProgress;
	public Text StoneStatueRequired;
	public GameObject StoneSculptorRow;
	public Image StoneStatue;
	public RectTransform StoneStatueRect;
	public RectTransform StoneStatueMask;
	public Image StoneStatueDark;
	public Text TapCombo;
	public RectTransform TapComboRect;



	public GameObject StoneCollectionMenu;
	public GameObject StoneStatueMenu;
	public GameObject StoneStatuePanel;
	public GameObject StoneStatueCompleted;
	public Sprite[] StoneStatueSprites;
	public Button[] StoneCategoryTabs;

	public GameObject BossMenu;
	public Image BossBox;
	public Text BossTitle;
	public Text BossName;
	public Image BossSkull;
	public RectTransform BossTitlePanel;
	public Camera UICamera;
	public Image CanvasWood;

	public GameObject TapDigMenu;
	public GameObject TapBossMenu;
	public Text TapDepth;
	public Text TapRubyValue;
	public Text TapToolValue;
	public Text TapOilValue;
	public Text TapStoneValue;
	public Text TapFossilValue;
	public RectTransform TapMinerParent;
	public RectTransform TapMiner;
	public Text TapLevel;
	public RectTransform TapBossTimeFill;
	public RectTransform TapBossFill;
	public Text TapBossName;
	public Text TapBossHP;
	public Text TapBossTimer;

	public GameObject StoneButtonPanel;

	public Transform ArtifactPanel;
	public Camera CameraOrtho;
	public GameObject CivLinkMenu;
	public InputField CivLinkInput;
	public Button CivLinkButton;
	public GameObject ProfileLinkCivCrafterMenu;
	public GameObject ProfileCivDeliverMenu;
	public Button ProfileCivDeliverButton;
	public Text ProfileCivDeliverButtonText;
	public Text ProfileCivDeliverStone;
	public Text ProfileCivDeliverGold;
	public GameObject ProfileBannerMenu;
	public Button[] ArtifactCategoryTabs;
	public Text ToolPowerTitles;
	public Text ToolPowerValues;
	public Text ToolPowerTotal;
	public GameObject[] Tools;



	/// <summary>
	/// The tool UI arrays from ToolButtons to ToolUpgradeTools are each sized independently in the
	/// Inspector, separately from the code-built ToolPowers array.
	/// </summary>
	public Button[] ToolButtons;

	public Text[] ToolTexts;

	public Button[] ToolConditionButtons;

	public Text[] ToolConditionTexts;

	public Button[] ToolUpgradeButtons;

	public Text[] ToolUpgradeTexts;

	public Sprite[] ToolUpgradeTools;

	public GameObject ToolUpgradeButtonMenu;

	public Text ToolUpgradeCost;
	public Text StoneCollectedValue;
	public Text StoneDiscoveredYouValue;
	public Text StoneDiscoveredWorldValue;
	public Canvas TheCanvas;
	public RectTransform TheCanvasRect;
	public GameObject BuildingsPane;
	public Button BuildingsPaneButton;
	public GameObject BuildingsNotification;
	public GameObject ConquestPane;
	public Button ConquestPaneButton;
	public GameObject ConquestNotification;
	public GameObject CrewPane;
	public Button CrewPaneButton;
	public GameObject CrewNotification;
	
	public GameObject CrewBoardsMenu;
	public GameObject CrewBoardsConquestBanner;
	public GameObject CrewBoardsCareerBanner;
	public Text CrewBoardsConquestEnds;
	public Sprite CrewBoardsSkullsBox;
	public Sprite CrewBoardsTrophiesBox;

	public GameObject CrewOutMenu;

	public Button[] CrewOutCategoryTabs;

	public GameObject CrewInMenu;

	public Button[] CrewInCategoryTabs;

	public GameObject CrewChatMenu;
	public GameObject CrewKickMenu;
	public GameObject CrewMottoMenu;
	public InputField CrewMottoSubmitBox;
	public GameObject CrewLoadingWheel;
	public Button CrewSearchButton;
	public Button CrewSearchCancelButton;
	public InputField CrewSearchInput;
	public InputField CreateCrewName;
	public Text CreateCrewNameError;
	public Image CrewCreateIconBadge;
	public InputField CreateCrewTag;
	public Text CreateCrewTagTitle;
	public Text CreateCrewTagError;
	public InputField CreateCrewMotto;
	public Text CreateCrewMottoTitle;
	public Toggle CreateCrewPrivacy;
	public Text CreateCrewPrivacyTitle;
	public Button CreateCrewIcon;
	public Text CreateCrewIconTitle;
	public Text CrewCreateIconTag;
	public Image CreateCrewIconImage;

	public GameObject CrewChooseIconMenu;
	public GameObject CrewCreateMenu;
	public GameObject CrewCivMenu;
	public GameObject CrewJoinMenu;

	public GameObject CrewJoinRow;
	public RectTransform CrewJoinPurchaseCenter;
	public RectTransform CrewJoinPurchaseCenterMessageMask;

	public Button CrewCreateButton;
	public Text CrewCreateButtonText;
	public Text CrewCreateRequirement;
	public GameObject MyCrewMenu;
	public GameObject MyCrewMembersRow;
	public Button MyCrewKickButton;
	public Button MyCrewMottoButton;
	public Button MyCrewLeaveButton;
	public Text MyCrewTag;
	public Text MyCrewName;
	public Text MyCrewDescription;
	public Text MyCrewMembersValue;
	public Text MyCrewInviteCodeValue;
	public Image MyCrewIcon;
	public Text MyCrewTrophies;
	public Text MyCrewSkulls;
	public Text MyCrewProductionValue;
	public Text MyCrewProductionFormula;
	public RectTransform MyCrewMessageParent;
	public Text MyCrewMessage;
	public Text MyCrewMessage2;
	public RectTransform MyCrewMessageRect;
	public RectTransform MyCrewMessageRect2;

	public GameObject PlusesMenu;
	public GameObject PopulationPane;
	public Button PopulationPaneButton;
	public GameObject PopulationNotification;
	public GameObject PopupMenu;
	public Button PopupButton2;
	public Text PopupText;
	public Button PopupExit;
	public InputField PopupNameEntry;
	public Text PopupNameEntryText;
	public Text PopupNameEntryPlaceholder;
	public GameObject ProfilePane;
	public Button ProfilePaneButton;
	public GameObject ProfileNotification;
	public Text ProfileFriendCode;
	public ScrollRect ProfileScrollRect;
	public GameObject ProfileGoal;
	public Text ProfileGoalText;
	public Text ProfileHistoryText;
	public Text ProfileLogText;
	public Sprite PurchaseIconUpgrade;
	public Sprite PurchaseIconTrade;
	public GameObject TapPane;
	public GameObject TapNotification;
	public Button TapPaneButton;
	public Text TapBannerTitle;
	public Text TapBannerRuler;
	public GameObject TradePane;
	public Button TradePaneButton;
	public GameObject TradeNotification;
	public GameObject UpgradesPane;
	public Button UpgradesPaneButton;
	public GameObject UpgradesNotification;
	
	public Sprite ButtonRoundRight;
	public Sprite ButtonGold;
	public Sprite ButtonVideo;
	public Sprite[] ConquestRaidImages;
	public Sprite[] CrewIcons;
	public Sprite DurationGoldIcon;
	public Sprite DurationVideoIcon;
	public Sprite PopupRubySprite;
	public GameObject PurchaseRowBuildingPrefab;
	public GameObject PurchaseRowIAPPrefab;
	public GameObject PurchaseRowUnitPrefab;
	public GameObject PurchaseRowConquestPrefab;
	public Sprite ResourceCats;
	public Sprite ResourceCatsDiamond;
	public Sprite[] TradeTraderImages;
	public Sprite[] TradeIAPImages;

	/// <summary>
	/// Songs and the other AudioClip arrays are plain asset lists whose lengths come from the
	/// Inspector; a clip plays only through an AudioSource.
	/// </summary>
	public AudioClip[] Songs;
	public AudioSource PopupSource;
	public AudioSource PopSource;
	public AudioSource MenuMusic;
	public AudioSource AudioDig;
	public AudioSource AudioBattleEnded;
	public AudioSource AudioFanfare;
	/// <summary>
	/// CreateSources is sized in the Inspector, while CreateSourceIndex starts at 0, the first
	/// valid index of any non-empty array.
	/// </summary>
	public AudioSource[] CreateSources;
	public AudioClip[] CreateClips;
	public AudioClip[] BuildingClips;
	public AudioSource PlunderSource;
	public AudioSource NotificationSource;
	public AudioClip[] TrumpetClips;
	public AudioSource[] TrumpetSources;
	public AudioClip[] BossSongs;
	public AudioSource BossMusic;
	public AudioSource AudioCaveIn;
	public AudioSource BossRoar;
	public AudioClip[] BossClips;
	public AudioSource AudioBing;
	public AudioClip[] BossHitClips;
	public AudioClip[] PickupClips;
	public AudioSource PickupSource;
	public AudioSource AudioCrash;
	public AudioSource AudioBubble;
	public AudioSource AudioGong;
	public AudioSource AudioDing;


	/// <summary>
	/// Color32 takes byte components from 0 to 255 in red, green, blue, alpha order, and each of
	/// these six colors uses alpha 255, fully opaque. DarkRed (129, 23, 23) has about 51% red with
	/// little green or blue, while LightRed (244, 43, 43) is a brighter shade of a similar hue.
	/// AlmostWhite (200, 200, 200) is a neutral grey at about 78% brightness.
	/// </summary>
	private Color32 DarkRed = new Color32 (129, 23, 23, 255);
	private Color32 LightRed = new Color32 (244, 43, 43, 255);
	private Color32 DarkTitle = new Color32 (110, 29, 10, 255);
	private Color32 ResourceNameColor = new Color32 (167, 95, 5, 255);
	private Color32 ResourceValueColor = new Color32 (117, 66, 4, 255);
	private Color32 AlmostWhite = new Color32 (200, 200, 200, 255);

	private string CivName;
	private int TradeCounter;
	private int CrewMembers = 0;
	/// <summary>
	/// ToolPowers has six entries and ToolUpgradeBoosts five. Their first five values match element
	/// by element (50, 30, 100, 20, 300), and ToolPowers adds 130 at index 5. Both arrays are
	/// private and created by these initializers, so these numbers are the runtime values.
	/// </summary>
	private int[] ToolPowers = new int[] {50, 30, 100, 20, 300, 130};
	private int[] ToolUpgradeBoosts = new int[] {50, 30, 100, 20, 300};
	/// <summary>
	/// IAPRows starts as an empty list rather than null, so adding or counting works before any row
	/// exists.
	/// </summary>
	private List<RowData> IAPRows = new List<RowData>();

	/// <summary>
	/// Eight amounts, strictly decreasing from 4,500,000 at index 0 to 150 at index 7. Each fits in
	/// an int, whose maximum is 2,147,483,647. Multiplying the largest by 478 or more as an int
	/// would pass that limit, since 2,147,483,647 / 4,500,000 is about 477.2.
	/// </summary>
	private int[] IAPAmounts = new int[] {4500000, 1700000, 570000, 175000, 45000, 15000, 4300, 150};

	private bool RateButtonOnce;
	private bool TwitterButtonOnce;
	private bool FacebookButtonOnce;

	private Transform OriginalParent;
	private Vector3 OriginalScale;
	private Vector3 OriginalPosition;
	/// <summary>
	/// A start value of -1 lies outside the index range of any array or list, which begins at 0, so
	/// it differs from every real index until assigned; PreviousLevel uses the same start value.
	/// </summary>
	private int ArtifactSoloIndex = -1;


	private bool IsArtifact;
	/// <summary>
	/// Rows is public, but Unity doesn't serialize Dictionary fields. The Inspector neither shows
	/// nor overwrites it, and the empty dictionary from this initializer is the one in use.
	/// </summary>
	public Dictionary<string, RowData> Rows = new Dictionary<string, RowData>();
	private int CreateSourceIndex = 0;
	private int MasterCounter;
	private int TimeSinceLastAd;
	private int SaveCounter;
	private int RewardedVideoCounter;

	/// <summary>
	/// TradeReq, OilReq and StatueReq, like CrewReq further down, all start at 25000. All four are
	/// private, so that value comes only from code.
	/// </summary>
	private int TradeReq = 25000;
	private int OilReq = 25000;
	private int StatueReq = 25000;

	/// <summary>
	/// Both flags are set to false explicitly, which is also the default for bool.
	/// </summary>
	private bool ShowedStatueNotification = false;
	private bool ShowedUpgradeNotification = false;
	private int TimeSinceVideo;
	private int SculptorCost;

	/// <summary>
	/// Static int without an initializer: it starts at 0 and one value is shared by all Game
	/// instances.
	/// </summary>
	[NonSerialized]
	public static int ReVerifySubtraction;

	private int PreviousSong;
	private bool EnteringPopupName;

	/// <summary>
	/// Static Game reference that stays null until assigned, so code that goes through it needs
	/// that assignment to come first.
	/// </summary>
	[NonSerialized]
	public static Game TheGame;
	/// <summary>
	/// Static and null until created. As a Dictionary keyed by VoxPos, its lookups depend on
	/// VoxPos's equality and hash code.
	/// </summary>
	[NonSerialized]
	public static Dictionary<VoxPos, Voxel> TargetDictionary;
	/// <summary>
	/// TypeDictionary maps int keys to System.Type values and PickupStoneDictionary maps int keys
	/// to materials; both are static and null until created.
	/// </summary>
	[NonSerialized]
	public static Dictionary<int, Type> TypeDictionary;
	[NonSerialized]
	public static Dictionary<int, Material> PickupStoneDictionary;

	public Transform TargetSet;
	public GameObject Block;

	private float BlockSize = 2f;
	public Transform GrassSet;
	public GameObject GrassBlock;

	/// <summary>
	/// Deepest starts at 0 and Highest at 5. OriginalDeepest has no initializer, so it also starts
	/// at 0.
	/// </summary>
	private int Deepest = 0;
	private int OriginalDeepest;
	private int Highest = 5;
	private Material[] DirtMats;
	public Texture2D DamageTexture;
	public Shader BlockShader;

	/// <summary>
	/// EndSpot and UsableDepth both start at 1000000. A float stores that exactly, because it is
	/// below 2^24 = 16,777,216, the limit for exact whole numbers in a float.
	/// </summary>
	private float EndSpot = 1000000f;
	private float UsableDepth = 1000000f;

	private bool AtBoss;
	private Vector2 CameraSway;
	private Vector2 CameraSway2;
	private Vector2 CameraSwayUsable;
	private Vector2 CameraSwayUsable2;
	private float CameraSwayFactor;
	private float CameraSwaySpeed;
	private float CameraMoveFactor;
	private float CameraLookFactor;
	public GameObject Boss;
	private float BossHealth;
	private float BossHealthTotal;
	private float BossCount;
	private int NextBossToFight;

	public GameObject FragmentsPrefab;
	public GameObject FragmentPrefab;

	/// <summary>
	/// Fragments, Fragment, DestroyedBlockList and ArtifactPrefabs have no initializer, so each is
	/// null until code assigns a list.
	/// </summary>
	private List<GameObject> Fragments;
	private List<GameObject> Fragment;
	private int CurrentFragmentYou;

	public GameObject GoldPickup;
	public GameObject RubyPickup;
	public GameObject StonePickup;
	public GameObject FossilPickup;
	public GameObject OilPickup;
	public GameObject VideoPickup;
	public Shader PickupShader;

	private GameObject DrillTarget;
	/// <summary>
	/// Static int that starts at 0 and is shared by every Game instance.
	/// </summary>
	[NonSerialized]
	public static int ReqXStart;
	public GameObject Drill;
	public GameObject DrillObj;
	private List<Vector3> DestroyedBlockList;

	private int PreviousLevel = -1;
	private List<GameObject> ArtifactPrefabs;
	public Shader ArtifactShinyShader;
	public Shader ArtifactDiffuseShader;
	public Shader ArtifactSolidShader;
	public Cubemap ArtifactCubeMap;
	
	private Vector2 StartingPosition;
	private string StartingArtifact = string.Empty;

	public Material ToolMaterial;

	public Texture2D[] ToolTextures;
	private string[] ToolNames;
	private string[] ToolTypes;
	private string[] ToolConditions;

	

	private bool BingThisFrame;
	private int Combo;
	public Transform VideoChest;
	/// <summary>
	/// PowerupAutoDelay starts at 2, while PowerupAutoDelayWait has no initializer and starts at 0.
	/// </summary>
	private float PowerupAutoDelay = 2f;
	private float PowerupAutoDelayWait;
	public ParticleSystem Dynamite;

	public Sprite StoneSprite;
	public Sprite RubySprite;

	private int LastType;
	public Material StatueIncompleteMaterial;
	
	private Image[] StoneStatueCompletedImages;
	private bool UltraTap;
	
	private bool BossDiedCatch;
	private bool IsCritical;

	/// <summary>
	/// Bool array without an initializer: it is null until created, and once created every element
	/// starts false.
	/// </summary>
	private bool[] PowerupsActive;
	// Dynamite blasts MinimumDistanceFromBarrier + DynamiteBlastRows rows down from the camera, which rests about 5 rows
	// above the top blocks: 5 reaches the two full-damage rows and one half-damage row that Powerup's blast expects.
	private int DynamiteBlastRows = 5;
	private float OilProgress;
	/// <summary>
	/// RaidActive starts false. RaidDuration starts at 120, and OilStolen and OilProgress at 0.
	/// </summary>
	private bool RaidActive;
	private int RaidDuration = 120;
	private int OilStolen;
	private bool AllowOilBumpButtonPress = true;
	private int BoostResetCost = 100;

	private int ToolVisible;
	private int ToolTypeVisible;
	private int ToolConditionVisible;
	private int ToolRubyCost;

	private float ToolPowerSaved;

	// Read but never set: each regular artifact adds 5% tool power and each shiny one, rarer, 10%
	// (ToolArtifactPercentageBoost); the artifact formula shows these shares.
	private float ArtifactRegularBoost = 0.05f;
	private float ArtifactShinyBoost = 0.1f;
	// Each completed statue adds 1% tool power (ToolStatuesPercentageBoost); the statue formula shows this share.
	private float StatuesBoost = 0.01f;
	private int ArtifactCategory;

	private float DrillDelay = 0f;
	/// <summary>
	/// Pickups and PickupsPool are static lists that stay null until created and are shared by all
	/// instances; PickupsParent belongs to each instance.
	/// </summary>
	[NonSerialized]
	public static List<GameObject> Pickups;
	[NonSerialized]
	public static List<GameObject> PickupsPool;
	private GameObject PickupsParent;

	private int PickupsOnLevel3 = 0;

	private int BoostFound;
	private int ResourceBeingNamed;


	private bool GettingResources;
	private int TimeSinceLastResourceGet = 0;
	/// <summary>
	/// Private, so the batch size of 500 comes only from this initializer; TimeSinceLastResourceGet
	/// starts explicitly at 0.
	/// </summary>
	private int ResourcesToGetAtATime = 500;

	private bool Inited;

	private Transform CameraTarget;
	private Transform CameraTarget2;
	private float CameraTargetRatio;
	private Vector3 CameraTargetLast;
	private Vector3 CameraTargetLook;
	private Vector3 CameraTargetRotation;
	private int CameraLookState;
	private float CameraTargetZoom;
	private bool BarrierFound;

	private bool YouDied;
	private int NextTool;
	private int NextUpgrade;
	private int NextCondition;
	private int CurrentHighestTool;
	private int CurrentHighestUpgrade;
	private int CurrentHighestCondition;

	private bool AllowBossAttack;
	private RectTransform BossNameRect;

	/// <summary>
	/// Mutable static float, so a change made through any Game method applies to every instance.
	/// 0.98 is stored as the nearest float, not exactly.
	/// </summary>
	[NonSerialized]
	public static float ToolCurve = 0.98f;

	/// <summary>
	/// EffectiveLevel and PlaysOfLevelCached start at 0 and are shared static state.
	/// </summary>
	[NonSerialized]
	public static int EffectiveLevel = 0;
	[NonSerialized]
	public static int PlaysOfLevelCached = 0;

	private bool FirstPass;

	/// <summary>
	/// The four build bounds run from -1 to 2 on X and from -2 to 2 on Z. They are private, so only
	/// these initializers or code set them.
	/// </summary>
	private int BuildXStart = -1;
	private int BuildXEnd = 2;
	private int BuildZStart = -2;
	private int BuildZEnd = 2;
	
	[NonSerialized]
	public static int[] A;
	[NonSerialized]
	public static float s;
	[NonSerialized]
	public static float u;
	[NonSerialized]
	public static float v;
	[NonSerialized]
	public static float w;
	[NonSerialized]
	public static int i;
	[NonSerialized]
	public static int j;
	[NonSerialized]
	public static int k;
	[NonSerialized]
	public static int[] T;

	/// <summary>
	/// AsyncRaidDataGrabCounter is set to 0 explicitly. The other Async fields take defaults: ints
	/// 0, strings null and bool false.
	/// </summary>
	private int AsyncRaidDataGrabCounter = 0;
	private int AsyncSessionRaidCounter;
	private int AsyncSessionRaidTrigger;
	private string AsyncRaidPlayerName;
	private string AsyncRaidCivName;
	private string AsyncRaidTag;
	private int AsyncRaidIcon;
	private bool AsyncRaid;
	private int AsyncRaidTimePassed;
	private bool HoldTraderForIAP;
	/// <summary>
	/// Typed as System.Object, so it can hold any value, boxed value types included; it starts
	/// null.
	/// </summary>
	private System.Object ForceTraderAppearance;

	private int TraderType;
	private int TraderTimer;
	private int TraderBonus;

	/// <summary>
	/// CrewBonusPercentage starts at 20 and CrewPietyRequirement at 10000. Both are private, so
	/// these initializers fix their start values.
	/// </summary>
	private int CrewBonusPercentage = 20;
	private int CrewPietyRequirement = 10000;

	/// <summary>
	/// Null until assigned, so crew code reading it must handle the null case.
	/// </summary>
	private Crew YourCrew;

	private Artifact[] Artifacts;
	/// <summary>
	/// ParsedUnfilledCrew starts as an empty list, while SearchedCrews, ListedCrews and
	/// UnfilledCrews start null and must be created before use.
	/// </summary>
	private List<Crew> ParsedUnfilledCrew = new List<Crew>();
	private int CrewReq = 25000;
	private int TimeSinceLastCrewButton;
	private bool ViewingSearchResults;
	private List<Crew> SearchedCrews;
	private List<Crew> ListedCrews;
	private List<Crew> UnfilledCrews;
	private bool NeedToSubtractCost;
	private Text InCrewYourTrophies;
	private Text InCrewYourSkulls;
	private int LastCrewChatUpdate;
	/// <summary>
	/// The three crew chat lists start empty rather than null, so they can be appended to
	/// immediately.
	/// </summary>
	private List<Text> CrewChatMessageObjects = new List<Text> ();
	private List<string> CrewChatPlayers = new List<string> ();
	private List<string> CrewChatMessages = new List<string> ();
	private int CrewChatLastMessageID;

	private int LastConquestBoardUpdate;
	private int LastCareerBoardUpdate;
	private List<Crew> TopCrews;
	private int BoardToShow = 0;
	private int LastConquestRank;
	private int LastCareerRank;
	private List<Crew> LastConquestMessage;
	private List<Crew> LastCareerMessage;
	private int ConquestSecondsRemaining;
	private bool CrewNameApproved;
	private bool CrewTagApproved;
	private int CreateCrewIconIndex;
	/// <summary>
	/// The crew UI arrays from CrewKickButtons to MyCrewMembersTrophies have no initializer and
	/// aren't Inspector fields, so they stay null until code fills them.
	/// </summary>
	private Button[] CrewKickButtons;
	private Text[] CrewKickButtonTexts;
	private GameObject[] CrewBoardsRows;
	private Text[] CrewBoardsNumbers;
	private Text[] CrewBoardsNames;
	private Text[] CrewBoardsValues;
	private Image[] CrewBoardsValueBoxes;
	private Image[] CrewBoardsIcons;
	private Text[] CrewBoardsTags;
	private GameObject[] JoinCrewRows;
	private Text[] JoinCrewTops;
	private Text[] JoinCrewTops2;
	private Text[] JoinCrewNames;
	private Image[] JoinCrewIcons;
	private Text[] JoinCrewMembers;
	private Text[] JoinCrewTrophies;
	private Text[] JoinCrewSkulls;
	private Text[] JoinCrewTags;
	private Image[] MyCrewMemberRows;
	private Text[] MyCrewMembersNames;
	private Text[] MyCrewMembersSkulls;
	private Text[] MyCrewMembersTrophies;
	/// <summary>
	/// Starts with exactly one civSize, built from 0, int.MaxValue, "Civ" and "0".
	/// </summary>
	private civSize[] civSizes = { new civSize(0, int.MaxValue, "Civ", "0") };
	private string ActivePane;
	private bool TradeAddedPrices;
	private bool FirstPop;
	/// <summary>
	/// StoneIcons through ArtifactStars are created empty, while ArtifactNames and
	/// ClanArtifactCache have no initializer and start null.
	/// </summary>
	private List<GameObject> StoneIcons = new List<GameObject>();
	private List<Text> StoneNames = new List<Text>();
	private List<Text> StoneDescriptions = new List<Text>();
	private List<Button> ArtifactButtons = new List<Button>();
	private List<GameObject> ArtifactUIObjects = new List<GameObject>();
	private List<RectTransform> ArtifactPanels = new List<RectTransform>();
	private List<Image> ArtifactStars = new List<Image>();
	private List<string> ArtifactNames;
	private ClanArtifact[] ClanArtifactCache;
	private bool RotatingArtifacts;

	private int CrewCategory;	
	private int InCrewCategory;

	/// <summary>
	/// Pluses and PlusRects start null, and PlusesIndex starts at 0.
	/// </summary>
	private Text[] Pluses;
	private RectTransform[] PlusRects;
	private int PlusesIndex;
	
	
	

}
