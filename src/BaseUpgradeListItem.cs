using System;
using UnityEngine;

/// <summary>
/// Common data of an upgrade list row: level, titles in both languages, explanation and unit.
/// </summary>
[Serializable]
public class BaseUpgradeListItem
{
    public int Level;
    public string ItemTitleKR;
    public string ItemTItleEN;
    public string Explain;
    public string UnitName;
    public string TranslateTitle;

    /// <summary>
    /// The title in the current language, chosen as EmotionTextData.GetText chooses.
    /// </summary>
    public string ItemTitle
    {
        get
        {
            SystemLanguage language;
            switch (PlayerPrefs.GetString("LANGUAGE", string.Empty))
            {
                case "KR":
                    language = SystemLanguage.Korean;
                    break;
                case "EN":
                    language = SystemLanguage.English;
                    break;
                default:
                    language = Application.systemLanguage;
                    break;
            }
            return language == SystemLanguage.Korean ? ItemTitleKR : ItemTItleEN;
        }
    }
}
