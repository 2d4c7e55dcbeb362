// The value of each achievement is its index in AchievementUtility's identifiers ("ACHIEVEMENT_ID_00" to "_19").
public enum AchievementType
{
    UnderstandingTheBasics,
    DeeperIntoTheDream,
    BackToBed,
    OpenSesame,
    HaveWeBeenHereBefore,
    SoMuchEasierTheFirstTime,
    Speedrunner,
    GroundhogNight,
    IfAtFirstYouDontSucceed,
    GrownAttached,
    Elitist,
    TheButtonIsStuck,
    ConservingYourResources,
    SmartGuyHuh,
    ADogAWhale,
    JustFiveMoreMinutes,
    NoTimeToExplain,
    PatienceIsAVirtue,
    CelebratorOfLife,
    Reserved
}
