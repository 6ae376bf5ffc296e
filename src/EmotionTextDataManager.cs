/*
 * Loads consultation texts from a JSON resource into a dictionary keyed by ID and returns them in
 * Korean or English. ConstructItemDatabase runs in Awake, so filePath must be set before the
 * object wakes. It parses the asset, fills the dictionary and only then sets IsDataInited. The
 * language comes from the "LANGUAGE" preference, with the device language as fallback. The manager
 * resolves it once at load, while each EmotionTextData resolves it on every GetText call.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Boomlagoon.JSON;

//감정 상담 문구 값을 담을 클래스
public class EmotionTextData
{
    public int ID;
    public int Type;
    public string ContentKR;
    public string ContentEN;

    SystemLanguage language;

    public EmotionTextData(int _id, int _type, string kr, string en)
    {   //데이터 읽어들여서 변수에 할당
        ID = _id;
        Type = _type;
        ContentKR = kr;
        ContentEN = en;
    }

    public string GetText()
    {
        // Reads the preference on every call, so a changed setting applies at once. Any value
        // other than "KR" or "EN", including the empty default, falls back to the device language.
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

        // Every language except Korean gets the English text, e.g. a Japanese device with no saved
        // preference.
        if (language == SystemLanguage.Korean)
            return ContentKR;
        else
            return ContentEN;
    }
}

//감정 상담 문구 값을 가져오기 위한 클래스
public class EmotionTextDataManager :Singleton<EmotionTextDataManager>
{
    
    Dictionary<int, EmotionTextData> database = new Dictionary<int, EmotionTextData>();

    JSONObject jsonData;

    public bool IsDataInited = false;
    public string filePath;

    SystemLanguage language;

    void Awake()
    {
        ConstructItemDatabase();
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Affects only GetText(int) on this manager; EmotionTextData.GetText still reads the
    /// preference itself.
    /// </summary>
    public void ChangeLanguage(SystemLanguage lang)
    {
        language = lang;
    }

    public void ConstructItemDatabase()
    {  //database 생성
        var in_file = Resources.Load<TextAsset>(filePath);
        if (in_file != null)
        {
            jsonData = JSONObject.Parse(in_file.text);
        }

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

        // A missing asset leaves jsonData null, so the method warns and returns with IsDataInited
        // still false.
        if (jsonData == null)
        {
            Debug.LogWarning("JSON 데이터를 불러올 수 없습니다.");
            return;
        }

        
        // Each top-level member is one entry; its key is not used, and the numeric ID field
        // becomes the dictionary key. A repeated ID makes Dictionary.Add throw, which ends the
        // load before IsDataInited is set; a second call to this method does the same.
        foreach (var item in jsonData)
        {
            JSONObject entry = item.Value.Obj;

            // Literal backslash-n sequences in the text become real line breaks.
            database.Add((int)entry.GetNumber("ID"), new EmotionTextData(
                (int)entry.GetNumber("ID"),
                (int)entry.GetNumber("EMOTION_TYPE"),
                entry.GetString("KR").Replace("\\n", "\n"),
                entry.GetString("EN").Replace("\\n", "\n")
                ));     //db에 담기
        }
        IsDataInited = true;

    }

    public string GetText(int id)
    {   //ID값을 받아 맞는 문구 리턴, 없을 시 입력 ID리턴
        // Uses the language fixed at load or by ChangeLanguage. An unknown ID returns the ID
        // itself as text, e.g. 42 gives "42".
        if (database.ContainsKey(id))
        {
            if (language == SystemLanguage.Korean)
                return database[id].ContentKR;
            else
                return database[id].ContentEN;

        }
            
        else
            return "" + id;
    }

    public EmotionTextData GetTextData(int id)
    {
        // Returns null for an unknown ID, so callers must check before reading fields.
        if (database.ContainsKey(id))
            return database[id];
        else
            return null;
    }

    /// <summary>
    /// Scans every entry and returns those of the given type in dictionary enumeration order; no
    /// match gives an empty array.
    /// </summary>
    public EmotionTextData[] GetTextAll(int type)
    {
        List<EmotionTextData> data = new List<EmotionTextData>();
        foreach(var kvp in database)
        {
            if (kvp.Value.Type == type)
                data.Add(kvp.Value);
        }

        return data.ToArray();
    }


}
