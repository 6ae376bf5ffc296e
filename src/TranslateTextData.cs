/*
 * Pairs a text key with ordered parameters for TextDataManager. ReplaceParam replaces each
 * "|%PARAM_n%|" with the n-th parameter, counting from 1, so "Lv |%PARAM_1%|" with "5" becomes "Lv
 * 5".
 */
using UnityEngine;

[System.Serializable]
public struct TranslateTextData {
    public string StringID;
    public string[] Params;

    /// <summary>
    /// Because of params, the key can be passed alone, which gives an empty Params array.
    /// </summary>
    public TranslateTextData(string _id, params string[] _params) {
        StringID = _id;
        Params = _params;
    }

    public void SetUp(string _id, params string[] _params) {
        StringID = _id;
        Params = _params;
    }

    public static string ReplaceParam(string text, params string[] _params) {
        string result = text;
        // Placeholders with no matching parameter stay in the text, and extra parameters are
        // ignored. A null _params array throws.
        for (int i = 0; i < _params.Length; i++) {
            string param = "|%PARAM_" + (i + 1) + "%|";
            result = result.Replace(param, _params[i]);
        }
        return result;
    }

    public void UpdateParam(params string[] _params) {
        this.Params = null;
        Params = _params;
    }

}
