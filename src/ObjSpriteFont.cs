/*
 * Looks up sprites by name from an inspector array and can wrap one in a new GameObject with a
 * SpriteRenderer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjSpriteFont : MonoBehaviour
{
    public SortedList<string, Sprite> SpriteList;
    public Sprite[] Sprites;

    public Sprite GetSprite(string name)
    {
        // The name index is built once, on the first lookup. Later edits to Sprites are not seen,
        // and a duplicate sprite name makes Add throw.
        if (SpriteList == null)
        {
            SpriteList = new SortedList<string, Sprite>();

            foreach(Sprite sprite in Sprites)
            {
                SpriteList.Add(sprite.name, sprite);
            }
        }

        Sprite ret = null;

        SpriteList.TryGetValue(name, out ret);

        return ret;
    }

    public GameObject CreateSpriteObject(string name)
    {
        Sprite sprite = GetSprite(name);

        if (sprite == null)
            return null;

        // The new object gets no parent, so the caller has to position or parent it.
        GameObject go = new GameObject();

        SpriteRenderer render = go.AddComponent(typeof(SpriteRenderer)) as SpriteRenderer;
        if (render == null)
            return null;

        render.sprite = sprite;
        return render.gameObject;
    }
}
