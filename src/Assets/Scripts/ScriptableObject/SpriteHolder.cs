/*
 * A ScriptableObject that wraps a serialized sprite array with lookup by sprite name. Prepare must
 * run before either GetSprite, since it builds the dictionary they read. The sprite overload swaps
 * in a same-named sprite and falls back to the one passed in.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteHolder : ScriptableObject {
    [SerializeField]
    Sprite[] spriteArray;

    Dictionary<string, Sprite> dicSprite;

    public void Prepare() {
        dicSprite = new Dictionary<string, Sprite>();
        for (int i = 0; i < spriteArray.Length; i++) {
            // Add throws on a duplicate name, so sprite names must be unique.
            dicSprite.Add(spriteArray[i].name, spriteArray[i]);
        }
    }

    public Sprite GetSprite(string _name) {
        Sprite sprite = null;
        if (dicSprite.TryGetValue(_name, out sprite)) {
            return sprite;
        }

        return null;
    }

    public Sprite GetSprite(Sprite _baseSprite) {
        if (_baseSprite != null) {
            Sprite sprite = null;
            if (dicSprite.TryGetValue(_baseSprite.name, out sprite)) {
                return sprite;
            }
        }
        // Returns the passed sprite, or null, when no same-named entry exists.
        return _baseSprite;
    }

}
