/*
 * Loads game content by path from Resources: mode and item prefabs are loaded and cloned, and
 * level data and level counts are read from text assets. Level thumbnails come from a PNG the game
 * saved under persistentDataPath or, failing that, from a bundled texture. The path constants are
 * format strings that each loader fills with string.Format.
 */
using System;
using System.IO;

using UnityEngine;

public static class Assets
{
    public const string ITEM_PATH_FORMAT = "Items/{0}";
    public const string LEVEL_COUNT_PATH_FORMAT = "Levels/{0}/count";
    public const string LEVEL_PREVIEW_NAME_FORMAT = "{0}{1}.png";
    public const string DEFAULT_LEVEL_PREVIEW_PATH_FORMAT = "Levels/main/thumbs/level_{0}";
    public const string DEFAULT_LEVEL_PREVIEW_NAME_PREFIX = "thumbs_";
    public const string LEVEL_DATA_PATH_FORMAT = "Levels/{0}/level_{1}";
    public const string GAME_MODE_PATH_FORMAT = "Modes/{0}";

    /*  Game modes */
    public static Mode GameMode(string name)
    {
        return Instantiate<Mode>(string.Format(GAME_MODE_PATH_FORMAT, name));
    }

    /*  Item  */
    public static Item Item(string name, Transform transform)
    {
        return Instantiate<Item>(string.Format(ITEM_PATH_FORMAT, name), transform);
    }

    /* Levels */
    public static int LevelCount(string name)
    {
        var tAsset = GetAsset<TextAsset>(string.Format(LEVEL_COUNT_PATH_FORMAT, name));
        // The count asset's text must parse as an integer; int.Parse throws on anything else.
        return int.Parse(tAsset.text);
    }

    public static bool HasCustomLevelPreview(long level, string filePrefix = DEFAULT_LEVEL_PREVIEW_NAME_PREFIX)
    {
		// Uses the same file name rule as LevelPreview and SaveLevelPreview: prefix, then level,
		// then ".png". With the default prefix, level 3 gives "thumbs_3.png".
		var filePath = Path.Combine(Application.persistentDataPath, string.Format(LEVEL_PREVIEW_NAME_FORMAT, filePrefix, level));
		return File.Exists(filePath);
    }

    public static string Level(string name, int level)
    {
        TextAsset tAsset = GetAsset<TextAsset>(string.Format(LEVEL_DATA_PATH_FORMAT, name, level));
        return tAsset.text;
    }

	public static Texture2D LevelPreview(int level, string filePrefix = DEFAULT_LEVEL_PREVIEW_NAME_PREFIX)
	{
		Texture2D texture;
		// A saved PNG takes precedence over the bundled thumbnail for the same level number.
		var filePath = Path.Combine(Application.persistentDataPath, string.Format(LEVEL_PREVIEW_NAME_FORMAT, filePrefix, level));
		if(File.Exists(filePath)) {
			var fileData = File.ReadAllBytes(filePath);
			// The 4x4 size is only a starting point; LoadImage resizes the texture to the PNG's
			// dimensions.
			texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
			texture.LoadImage(fileData);
		} else {
			// The fallback path for level 3 is "Levels/main/thumbs/level_3"; filePrefix plays no
			// part here.
			texture = GetAsset<Texture2D>(string.Format(DEFAULT_LEVEL_PREVIEW_PATH_FORMAT, level));
		}

		return texture;
	}

	public static void SaveLevelPreview(long level, Texture2D texture, string filePrefix = DEFAULT_LEVEL_PREVIEW_NAME_PREFIX)
	{
		var fileData = texture.EncodeToPNG();

		var filePath = Path.Combine(Application.persistentDataPath, string.Format(LEVEL_PREVIEW_NAME_FORMAT, filePrefix, level));
		// Overwrites any earlier preview for this prefix and level, so the next LevelPreview call
		// returns the new image.
		File.WriteAllBytes(filePath, fileData);
	}

    /* Helpers */
    public static T Instantiate<T>(string assetName) where T : UnityEngine.Object
    {
        // The loaded asset is left as is; callers get a new scene copy.
        return Clone(GetAsset<T>(assetName));
    }

    public static T Instantiate<T>(string assetName, Transform transform) where T : UnityEngine.Object
    {
        return Clone(GetAsset<T>(assetName), transform);
    }

    public static T GetAsset<T>(string assetName) where T : UnityEngine.Object
    {
        return Resources.Load<T>(assetName);
    }

    public static T Clone<T>(T obj) where T : UnityEngine.Object
    {
        return UnityEngine.Object.Instantiate(obj);
    }

    public static T Clone<T>(T obj, Transform transform) where T : UnityEngine.Object
    {
        return UnityEngine.Object.Instantiate(obj, transform);
    }
}
