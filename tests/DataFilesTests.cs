/*
 * Checks that the text, emotion-text, island, pet and skill data managers load their rows and
 * answer lookups by key, id, type and level. Each test opens the Title scene through HostGame on a
 * save whose LANGUAGE pref is already set, waits briefly, and then queries the managers' Instance
 * singletons. The save's language decides which text comes back first. The text test then switches
 * language through ChangeLanguage, and the emotion test switches it by rewriting the pref, so both
 * ways are covered. The Engine collection keeps these tests from running alongside the other
 * engine tests, since they share the static prefs and managers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Each data manager, made as TitleScenes.EnsureManagers makes it, loads its file under src/Resources/Data.</summary>
[Collection("Engine")]
public class DataFilesTests
{
    /// <summary>A world whose save chose that language before the managers woke, as after the settings' KR/EN switch.</summary>
    static void Open(string language)
    {
        // The save handed to Start already holds the LANGUAGE pref, so the managers see it when
        // they first load; the short wait lets the Title scene start before anything is queried.
        HostGame.Start(TestSave.With(() => PlayerPrefs.SetString("LANGUAGE", language)), "Title");
        HostGame.Wait(0.1f);
    }

    [Fact]
    public void TextsAnswerEachLanguageWithTheirParameter()
    {
        Open("KR");
        var texts = TextDataManager.Instance;
        Assert.True(texts.IsDataInited);
        // The TranslateTextData form carries a parameter, here "7", which the text's template
        // takes in; the plain GetText(key) form below has none.
        Assert.Equal("허그 레벨 7 이상", texts.GetText(new TranslateTextData("UI_LOCKED_BY_HUGLEVEL", "7")));
        Assert.Equal("마지막 단계의 하트예요.", texts.GetText("UI_TEXT_LAST_HEART"));

        // The already loaded manager switches language in place, without reopening the scene, so
        // the same keys now give the English rows.
        texts.ChangeLanguage(SystemLanguage.English);
        Assert.Equal("Hug level 7+", texts.GetText(new TranslateTextData("UI_LOCKED_BY_HUGLEVEL", "7")));
        Assert.Equal("Welcome!\nHere are 50 gems.", texts.GetText("UI_TEXT_FIRST_START_GIFT"));
        // A key with no row comes back as the key in lower case, not as null or an exception.
        Assert.Equal("no_such_text", texts.GetText("NO_SUCH_TEXT"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EmotionTextsComeByType()
    {
        Open("EN");
        var emotions = EmotionTextDataManager.Instance;
        Assert.True(emotions.IsDataInited);
        // Every type from 0 up to LetterType.Common must have at least one row, and no row of
        // another type may be mixed in.
        for (int type = 0; type <= (int)LetterType.Common; type++)
        {
            var rows = emotions.GetTextAll(type);
            Assert.NotEmpty(rows);
            Assert.All(rows, r => Assert.Equal(type, r.Type));
        }
        Assert.Equal("I love you", emotions.GetText(16));
        Assert.Equal("I love you", emotions.GetTextData(16).GetText());
        // GetTextData's text follows the pref as it is at the time of the call, so rewriting
        // LANGUAGE alone turns the same row from English to Korean.
        PlayerPrefs.SetString("LANGUAGE", "KR");
        Assert.Equal("사랑해요", emotions.GetTextData(16).GetText());
        // An id with no row comes back as its own number written as text.
        Assert.Equal("42", emotions.GetText(42));
    }

    [Fact]
    public void IslandsPetsAndSkillsAnswerTheirRows()
    {
        Open("KR");
        var islands = HeartIslandDataManager.Instance;
        Assert.Equal(29, islands.dataCount);
        var island = islands.GetHeartIslandData(29);
        Assert.Equal(29, island.Level);
        Assert.Equal("Love", island.ItemTItleEN);
        Assert.Equal("사랑의 하트가 사는 섬", island.Explain);
        // One level past the last loaded one gives null rather than an exception.
        Assert.Null(islands.GetHeartIslandData(30));

        var pets = HeartPetDataManager.Instance;
        Assert.Equal(1, pets.GetData(1).requiredHugLevel);
        Assert.Equal(5, pets.GetData(2).requiredHugLevel);
        Assert.Equal("Kitten", pets.GetData(2).ItemTItleEN);

        // Rows that share a SKILL_ID come together as one skill, its levels in file order.
        var skills = SkillDataManager.Instance;
        // The loop counts through the enum values from Skill_TabHug to Skill_SpecialHeart, and
        // each one must have exactly the levels 1, 2 and 3.
        for (var id = UpgradeItemNames.Skill_TabHug; id <= UpgradeItemNames.Skill_SpecialHeart; id++)
            Assert.Equal(new[] { 1, 2, 3 }, skills.GetSkillData(id).data.Select(d => d.Level));
        // Index 1 is the second level row of the prime heart skill; the tuple below compares its
        // three fields in one assertion.
        var prime = skills.GetSkillData(UpgradeItemNames.Skill_PrimeHeart).data[1];
        Assert.Equal((240, 10, 20), (prime.CoolTime, prime.UnlockLevel, prime.DiamondCost));
        Assert.Equal(new[] { 15, 3, 0 }, prime.Parameters);
        // An upgrade name that is not a skill gives null.
        Assert.Null(skills.GetSkillData(UpgradeItemNames.HugPowerLevel));
        Assert.Empty(Engine.Exceptions);
    }
}
