/*
 * One localized text row, holding the lowercased ID and the Korean and English content as
 * TextDataManager builds it.
 */
using UnityEngine;

public class TextData {
    public string ID;
    public string ContentKR;
    public string ContentEN;

    public TextData(string _id, string kr, string en) {
        this.ID = _id;
        this.ContentKR = kr;
        this.ContentEN = en;

    }
}
