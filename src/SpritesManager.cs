/*
 * Chooses a sprite and a number of copies to show for a quantity. Each ImageSystem is found by id
 * and holds images whose ranges divide up the count. The matched image gives the sprite and, when
 * it is marked multiple, a copy count equal to the count divided by its unity, rounded down.
 * SetSprite then passes that count to a SpriteMultiplier along with the layout from positions,
 * where entry n-1 lists the spots for n copies.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Linq;

public class SpritesManager : MonoBehaviour {

    public static SpritesManager instance;

    public static SpritesManager Instance {
        get { return instance; }
    }

    [SerializeField]
    List<ImageSystem> types;

    [SerializeField]
    List<Positions> positions;


    void Awake() {
        instance = this;
    }

    public void SetSprite (SpriteMultiplier image, string id, float count) {
        ImageSystem s = types.Find(x => x.id == id);
        image.sprite = s.GetSpriteNarrowed(count);

        // For example, count 7 with unity 2 gives 3 copies and uses positions[2]. A non-multiple
        // image, or a count at or below zero, gives 1.
        int multiplier = (int)Mathf.Floor(s.GetSpritesAmount(count));

        // A multiplier of 0, when count is below unity, shows no copies.
        if (multiplier - 1 < positions.Count) {
            image.SetPositions(multiplier, multiplier > 0 ? positions[multiplier - 1].list.ToArray() : new Vector2[0]);
        }
        else {
            Debug.LogWarning("Add more positions.");
            image.multiplier = 1;
        }
    }



    [Serializable]
    struct ImageSystem {
        public string id;
        public List<ImageCoded> images;

        public Sprite GetSpriteNarrowed(float count) {
            
            if (images != null) {
                return FindImageBy(count).sprite;
            }

            return null;
        }

        public float GetSpritesAmount(float count) {

            if (images != null && count > 0 && FindImageBy(count).multiple) {
                return Mathf.Floor(count / FindImageBy(count).unity);
            }

            return 1;
        }
        public ImageCoded FindImageBy(float count) {
            // If no range holds the count, Find returns a default ImageCoded, so the sprite is
            // null and multiple is false.
            return images.Find(img => (count >= img.range.x && count <= img.range.y));
        }
    }
    [Serializable]
    struct ImageCoded {
        public Sprite sprite;
        public float unity;
        public bool multiple;
        public Vector2 range;
    }


    [Serializable]
    struct Positions {
        public List<Vector2> list;
    }
}
