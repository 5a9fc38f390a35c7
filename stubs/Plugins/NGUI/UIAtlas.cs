// Stand-in of NGUI 2.x UIAtlas (Tasharen): an atlas asset listing its sprites by name. No art is shipped.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    [Serializable]
    public class Sprite
    {
        public string name = "Unity Bug";
        public Rect outer = new Rect(0f, 0f, 1f, 1f);
    }

    public Material spriteMaterial;

    [SerializeField] List<Sprite> sprites = new List<Sprite>();

    public List<Sprite> spriteList
    {
        get { return sprites; }
        set { sprites = value; }
    }

    internal Sprite GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        foreach (Sprite s in sprites)
            if (s != null && s.name == name) return s;
        return null;
    }
}
