/*
 * During Awake, loads every sprite under each Resources path in SpriteNames into one dictionary
 * keyed by sprite name. GetSprite returns null for an unknown name.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteData : Singleton<SpriteData> {

    public int SpriteCount;

    Dictionary<string, Sprite> HeartSprites = new Dictionary<string, Sprite>();

    public string[] SpriteNames;

	// Use this for initialization
	void Awake () {
        Initialize();
    }

    public void Initialize() {
        for (int j = 0; j < SpriteNames.Length; j++) {

            Sprite[] sprites = Resources.LoadAll<Sprite>(SpriteNames[j]);

            for (int i = 0; i < sprites.Length; i++) {
                // Dictionary.Add throws ArgumentException on a repeated key. Sprite names must
                // therefore be unique across all paths, and Initialize can only complete once per
                // instance.
                HeartSprites.Add(sprites[i].name, sprites[i]);
            }
        }
        SpriteCount = HeartSprites.Count;
    }

    public Sprite GetSprite(string name) {
        if (HeartSprites.ContainsKey(name)) {
            return HeartSprites[name];
        }
        return null;
    }
}
