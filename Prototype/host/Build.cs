// Helpers for the scene setups: objects under a parent, texts, buttons wired to the game's methods,
// animations with clip lengths, and the theme assets shared by every scene.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameHost
{
    public static class Build
    {
        public static GameObject Go(string name, GameObject parent = null, bool active = true)
        {
            var g = new GameObject(name);
            if (parent != null) g.transform.SetParent(parent.transform, false);
            g.SetActive(active);
            return g;
        }

        public static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component =>
            Go(name, parent, active).AddComponent<T>();

        public static TextMeshProUGUI Text(string name, GameObject parent, string text = "", bool active = true)
        {
            var t = Add<TextMeshProUGUI>(name, parent, active);
            t.text = text;
            return t;
        }

        public static Button Button(string name, GameObject parent, UnityAction onClick, bool active = true)
        {
            var b = Add<Button>(name, parent, active);
            b.gameObject.AddComponent<Image>();
            if (onClick != null) b.onClick.AddListener(onClick);
            return b;
        }

        /// <summary>An Animation with the named clips, each of the given length in seconds.</summary>
        public static Animation Clips(GameObject g, float length, params string[] names)
        {
            Animation a = g.GetComponent<Animation>() ?? g.AddComponent<Animation>();
            foreach (string n in names) a.AddClip(new AnimationClip { length = length }, n);
            return a;
        }
    }

    /// <summary>The theme assets: one per theme the game names, distinct colours, blank sprites.</summary>
    public static class Themes
    {
        static ThemeData[] all;
        static ThemeData current;

        public static ThemeData Make(string name, Color wall, Color trail, Color cambox)
        {
            var t = ScriptableObject.CreateInstance<ThemeData>();
            t.name = name;
            t.themeName = name;
            t.playerSprite = new Sprite(name + " player");
            t.wallColor = wall;
            t.trailColor = trail;
            t.camboxColor = cambox;
            return t;
        }

        /// <summary>theblues, honeycomb, popoye, daisy, space, red, chuck, deep, mordor: the theme buttons' order.</summary>
        public static ThemeData[] All => all ??= new[]
        {
            Make("theblues", new Color(0.10f, 0.30f, 0.80f), new Color(0.40f, 0.80f, 1.00f), new Color(0.05f, 0.10f, 0.30f)),
            Make("honeycomb", new Color(0.90f, 0.60f, 0.00f), new Color(1.00f, 0.85f, 0.20f), new Color(0.30f, 0.20f, 0.00f)),
            Make("popoye", new Color(0.20f, 0.60f, 0.20f), new Color(0.60f, 1.00f, 0.40f), new Color(0.05f, 0.20f, 0.05f)),
            Make("daisy", new Color(0.95f, 0.95f, 0.95f), new Color(1.00f, 0.90f, 0.30f), new Color(0.40f, 0.60f, 0.30f)),
            Make("space", new Color(0.30f, 0.10f, 0.50f), new Color(0.80f, 0.50f, 1.00f), new Color(0.02f, 0.02f, 0.08f)),
            Make("red", new Color(0.70f, 0.05f, 0.05f), new Color(1.00f, 0.30f, 0.30f), new Color(0.20f, 0.00f, 0.00f)),
            Make("chuck", new Color(0.50f, 0.35f, 0.20f), new Color(0.90f, 0.70f, 0.50f), new Color(0.15f, 0.10f, 0.05f)),
            Make("deep", new Color(0.00f, 0.40f, 0.50f), new Color(0.20f, 0.90f, 0.90f), new Color(0.00f, 0.10f, 0.15f)),
            Make("mordor", new Color(0.30f, 0.30f, 0.30f), new Color(1.00f, 0.50f, 0.00f), new Color(0.08f, 0.08f, 0.08f)),
        };

        /// <summary>The one "current theme" asset every scene reads and the menus write.</summary>
        public static ThemeData Current => current ??= Make("current theme", All[0].wallColor, All[0].trailColor, All[0].camboxColor);
    }

    /// <summary>The other shared assets: the player's data and the themes the reward center gives.</summary>
    public static class Assets
    {
        static GameData gameData;
        static ThemeData paddlePop, tron, falcon;

        public static GameData GameData => gameData ??= ScriptableObject.CreateInstance<GameData>();
        public static ThemeData PaddlePop => paddlePop ??= Themes.Make("paddlepop", new Color(0.90f, 0.20f, 0.50f), new Color(1.00f, 0.60f, 0.80f), new Color(0.25f, 0.05f, 0.15f));
        public static ThemeData Tron => tron ??= Themes.Make("tron", new Color(0.00f, 0.20f, 0.30f), new Color(0.00f, 1.00f, 1.00f), new Color(0.00f, 0.05f, 0.08f));
        public static ThemeData Falcon => falcon ??= Themes.Make("falcon", new Color(0.45f, 0.45f, 0.50f), new Color(0.95f, 0.95f, 1.00f), new Color(0.10f, 0.10f, 0.12f));
    }
}
