public enum GameState
{
    MainGame, CombineGame
}

public enum BGM
{
    MainTheme, HeartPuzzle, MiniGame, MainThemeIntro, MAX
}

public enum AudioSnapShots
{
    Normal, IntroHighPass
}

public enum AssetType
{
    /// <summary>
    /// UpgradeButton only accepts HealingPower and Gem as cost types.
    /// </summary>
    HealingPower, Gem, WatchAd, Money
}

public enum SFX
{
    Shoot, Tap, HealingPowerGet, UseTab, OnUpgrade, Match, Whoosh, TabBossAppear,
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
