/*
 * Holds the inspector-assigned pencil, glass and water cosmetics and indexes each list by asset
 * name. Ownership is recorded in PlayerPrefs under keys built from the type and name. An item
 * counts as owned either through a permanent unlock key or through a time-limited unlock, stored
 * as a start time and a duration in whole UTC seconds. Awake must run before any lookup, since it
 * builds the dictionaries. It also grants the first entry of each list, so every player owns one
 * default of each kind.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class CosmeticDatabase : MonoSingleton<CosmeticDatabase>
{
    public const string PENCIL_TYPE = "Pencil";
    public const string GLASS_TYPE = "Glass";
	public const string WATER_TYPE = "Water";

    public const string COSMETIC_FORMAT = "Cosmetic.{0}.{1}";
    public const string COSMETIC_USED_FORMAT = "Cosmetic.Used.{0}";
    public const string COSMETIC_LIMIT_DURATION_FORMAT = "Cosmetic.LimitDuration.{0}.{1}";
    public const string COSMETIC_LIMIT_START_FORMAT = "Cosmetic.LimitStart.{0}.{1}";

    [SerializeField] private CosmeticPencil[] m_Pencils;
    [SerializeField] private CosmeticGlass[] m_Glasses;
	[SerializeField] private CosmeticWater[] m_Waters;

    private Dictionary<string, CosmeticPencil> m_PencilsDict;
    private Dictionary<string, CosmeticGlass> m_GlassesDict;
	private Dictionary<string, CosmeticWater> m_WatersDict;

	public CosmeticPencil[] Pencils { get { return m_Pencils; } }
	public CosmeticGlass[] Glasses { get { return m_Glasses; } }
	public CosmeticWater[] Waters { get { return m_Waters; } }

	protected void Awake()
    {
		// Dictionary.Add throws when two cosmetics share an asset name, so names must be unique
		// within each list.
		m_PencilsDict = new Dictionary<string, CosmeticPencil>(m_Pencils.Length);
		foreach (var cosmetic in m_Pencils) m_PencilsDict.Add(cosmetic.name, cosmetic);

		m_GlassesDict = new Dictionary<string, CosmeticGlass>(m_Glasses.Length);
		foreach (var cosmetic in m_Glasses) m_GlassesDict.Add(cosmetic.name, cosmetic);
	
		m_WatersDict = new Dictionary<string, CosmeticWater>(m_Waters.Length);
		foreach (var cosmetic in m_Waters) m_WatersDict.Add(cosmetic.name, cosmetic);

        // Requires each array to hold at least one entry; the first entry is the default that the
        // GetDefault methods return.
        if (!HasWater(m_Waters[0].name))
        {
            UnlockWater(m_Waters[0].name);
        }

        if (!HasGlass(m_Glasses[0].name))
        {
            UnlockGlass(m_Glasses[0].name);
        }

        if (!HasPencil(m_Pencils[0].name))
        {
            UnlockPencil(m_Pencils[0].name);
        }
    }

    //  Pencils
    public string GetDefaultPencilName()
    {
        return m_Pencils[0].name;
    }

    public CosmeticPencil GetPencil(string name)
    {
        CosmeticPencil pencil;
        // An unknown name leaves the out value null, and null is returned.
        m_PencilsDict.TryGetValue(name, out pencil);

        return pencil;
    }

    public bool HasPencil(string name)
    {
        return HasItem(PENCIL_TYPE, name);
    }

    public long GetPencilUnlockLimitedDuration(string name)
    {
        return GetUnlockLimitedDuration(PENCIL_TYPE, name);
    }

    public void UnlockPencil(string name)
    {
        UnlockItem(PENCIL_TYPE, name);
    }

    public void UnlockPencil(string name, long duration)
    {
        UnlockItem(PENCIL_TYPE, name, duration);
    }

    //  Glasses
    public string GetDefaultGlassName()
    {
        return m_Glasses[0].name;
    }

    public CosmeticGlass GetGlass(string name)
    {
        CosmeticGlass  glass;
        m_GlassesDict.TryGetValue(name, out glass);

        return glass;
    }

    public bool HasGlass(string name)
    {
        return HasItem(GLASS_TYPE, name);
    }

    public long GetGlassUnlockLimitedDuration(string name)
    {
        return GetUnlockLimitedDuration(GLASS_TYPE, name);
    }

    public void UnlockGlass(string name)
    {
        UnlockItem(GLASS_TYPE, name);
    }

    public void UnlockGlass(string name, long duration)
    {
        UnlockItem(GLASS_TYPE, name, duration);
    }

    //  Waters
    public string GetDefaultWaterName()
    {
        return m_Waters[0].name;
    }

    public CosmeticWater GetWater(string name)
    {
        CosmeticWater water;
        m_WatersDict.TryGetValue(name, out water);

        return water;
    }

    public bool HasWater(string name)
    {
        return HasItem(WATER_TYPE, name);
    }

    public long GetWaterUnlockLimitedDuration(string name)
    {
        return GetUnlockLimitedDuration(WATER_TYPE, name);
    }

    public void UnlockWater(string name)
    {
        UnlockItem(WATER_TYPE, name);
    }

    public void UnlockWater(string name, long duration)
    {
        UnlockItem(WATER_TYPE, name, duration);
    }

    //  Base
    private bool HasItem(string type, string name)
    {
        long duration = PlayerPrefsX.GetLong(CosmeticLimitedDurationKey(type, name));
        long start = PlayerPrefsX.GetLong(CosmeticLimitedStartKey(type, name));
        // The permanent key only needs to exist, whatever it holds. For the timed check, take an
        // unlock at start 1000 for 3600 s. At now 1600 the elapsed time is 600, below 3600, so the
        // item is owned. At now 4600 the elapsed 3600 is not below 3600, so it is not. If both
        // timed values read as 0, now is not below 0, so only the permanent key counts.
        return PlayerPrefs.HasKey(CosmeticKey(type, name)) || ((DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond) - start) < duration;
    }

    private long GetUnlockLimitedDuration(string type, string name)
    {
        long now = DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond;
        long start = PlayerPrefsX.GetLong(CosmeticLimitedStartKey(type, name));
        long duration = PlayerPrefsX.GetLong(CosmeticLimitedDurationKey(type, name));
        // In the same example, now 1600 gives 3600 - 600 = 3000 seconds left. Past expiry this
        // goes negative and is clamped to 0 below.
        long remaining = duration - (now - start);

        if (remaining < 0)
            remaining = 0;

        return remaining;
    }

    private void UnlockItem(string type, string id)
    {
        PlayerPrefsX.SetBool(CosmeticKey(type, id), true);
    }

    private void UnlockItem(string type, string id, long duration)
    {
        PlayerPrefsX.SetLong(CosmeticLimitedDurationKey(type, id), duration);
        // Rewriting both values restarts the window, so a second timed unlock replaces the first
        // rather than adding to it. Times are whole seconds since year one in UTC, matching the
        // reads in HasItem.
        PlayerPrefsX.SetLong(CosmeticLimitedStartKey(type, id), DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond);
    }

    private void UseItem(string type, string name)
    {
        // One key per type, for example "Cosmetic.Used.Glass", holds the chosen name.
        PlayerPrefs.SetString(CosmeticUsedKey(type), name);
    }

    private string CosmeticKey(string type, string name)
    {
        // For example, type "Pencil" and name "Red" give "Cosmetic.Pencil.Red".
        return string.Format(COSMETIC_FORMAT, type, name);
    }

    private string CosmeticUsedKey(string type)
    {
        return string.Format(COSMETIC_USED_FORMAT, type);
    }

    private string CosmeticLimitedStartKey(string type, string name)
    {
        return string.Format(COSMETIC_LIMIT_START_FORMAT, type, name);
    }

    private string CosmeticLimitedDurationKey(string type, string name)
    {
        return string.Format(COSMETIC_LIMIT_DURATION_FORMAT, type, name);
    }
}
