/// <summary>
/// Named value sets shared across the game, covering game states, audio, currencies, upgrades,
/// quests and unit states. BGM, SFX, HeartMonsterType and UpgradeItemNames each end in a MAX or Max
/// member whose value equals the count of members before it.
/// </summary>
public enum GameState
{
    MainGame, CombineGame
}

public enum BGM
{
    /// <summary>
    /// MAX is 4, the number of tracks listed before it.
    /// </summary>
    MainTheme, HeartPuzzle, MiniGame, MainThemeIntro, MAX
}

public enum AudioSnapShots
{
    Normal, IntroHighPass
}

public enum AssetType
{
    /// <summary>
    /// UpgradeButton accepts only HealingPower and Gem as a price; any other value logs a warning
    /// and returns.
    /// </summary>
    HealingPower, Gem, WatchAd, Money
}

public enum SFX
{
    Shoot, Tap, HealingPowerGet, UseTab, OnUpgrade, Match, Whoosh, TabBossAppear,
    Button, GetGem, HealingTalkLetter, Create, CombineSFX, HeartIslandTouch, CreateEventPopup, HugFail,
    UseSkill, MiniGameHug, Hug, HeartMonCreate, IntoThePrimeHeart, MiniGameOver,
    /// <summary>
    /// MAX is 22, the number of sounds listed before it.
    /// </summary>
    MAX
}

public enum HPGenerateType
{
    Hug
}

public enum HeartMonsterType
{
    Angry, Disgust, Fear, Sadness, Joy, Max
}

public enum Direction
{
    Top, Bottom, Left, Right
}

public enum CinematicType
{
    IntoThePrimeHeart, ExitFromPrimeHeart
}

public enum UpgradeItemNames
{
    /// <summary>
    /// These values key upgrade levels, costs and powers in DataController, and Max is 18.
    /// </summary>
    HugPowerLevel, HeartPetLevel, HeartIslandLevel,
    Skill_TabHug, Skill_FreeHug, Skill_Refill, Skill_PrimeHeart, Skill_SpecialHeart,
    HeartMon_CreateTime, HeartMon_MaxCount, HeartMon_FullHeart,
    Heart_MaxCreateCount, Heart_MaxEvolutionCount, Heart_AutoCreate, Heart_RapidCreation,
    Heart_JumpEvolution_2, Heart_JumpEvolution_3, IncreaseSpecialHeartMonChance,
    Max
}

public enum HeartState
{
    Empty, HalfLeft, HalfRight, Full, Gem
}

public enum QuestItems
{
    Hug200Count, Hug500Count, HeartCreateCount, HugLevelReach, HeartEvolutionCount,
    /// <summary>
    /// UnityADSManager adds AdWatchCount progress whenever an ad finishes.
    /// </summary>
    NewHeartIslandName, DailyAttendance, AttendThreeConsecutiveDays, FiveDaysAttendance, AdWatchCount
}

public enum LetterType
{
    /// <summary>
    /// The first five names follow HeartMonsterType in the same order, so their values 0 to 4 line
    /// up.
    /// </summary>
    Angry, Disgust, Fear, Sadness, Joy, Common
}

public enum HugMonState
{
    Idle, HugReady, Flying, Hugging
}

public enum UpgradeItemType
{
    /// <summary>
    /// UpgradeItem uses this to pick its explanation layout, and HpUpgrade also turns on the
    /// button's next-amount text.
    /// </summary>
    HpUpgrade, SkillUpgrade, UnitUpgrade
}
