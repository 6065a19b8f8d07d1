/*
 * PlayerData keeps the player's currencies, best score, cosmetic choices, rating, free-prize
 * cycle, and audio and ad settings in one shared instance that is mirrored to PlayerPrefs. Load
 * creates the instance if needed and calls Read, which fetches each value with its default. Save
 * writes those fields back. Per-level stars, current level and challenge completion skip the
 * fields and go straight to PlayerPrefs under keys built by GetLevelPrefsKey. Read also calls into
 * CosmeticDatabase, FreePrizeManager, AudioManager and GAdManager, because the mute and remove-ad
 * setters forward their values.
 */
using System;
using System.Text;
using UnityEngine;

public class PlayerData
{
	public const string STARS_PREF = "star";
	public const string HINTS_PREF = "hint";
	public const string COINS_PREF = "coin";
	public const string BEST_SCORE_PREF = "best_score";
	public const string SUBSCRIBED_PREF = "subscribed";
	public const string USED_PENCIL_PREF = "Cosmetic_Used_Pencil";
	public const string USED_GLASS_PREF = "Cosmetic_Used_Glass";
	public const string USED_WATER_PREF = "Cosmetic_Used_Water";
	public const string RATE_PREF = "rated";
	public const string RATE_COUNTER_PREF = "rate_counter";
	public const string USER_TYPE_PREF = "userType";
	public const string FREE_PRIZE_CYCLE_PREF = "freePrize.Cycle";
	public const string FREE_PRIZE_CYCLE_INDEX_PREF = "freePrize.Index";
	public const string MUSIC_MUTE_PREF = "Audio.mute.music";
	public const string SFX_MUTE_PREF = "Audio.mute.sfx";
	public const string BOUGHT_BUNDLE = "iap.bundle";
	public const string REMOVE_AD = "iap.removead";

	public const string LEVEL_PREF_SEPERATOR = "_";
	/// <summary>
	/// Filled with the level class name, so a class "X" gets the prefix "level_X".
	/// </summary>
	public const string NORMAL_LEVEL_PREFIX_PREF = "level_{0}";
	/// <summary>
	/// The "Main" class uses this fixed prefix instead of the formatted one.
	/// </summary>
	public const string MAIN_LEVEL_PREFIX_PREF = "legacy_level";
	public const string SUBKEY_CHALLENGE_COMPLETE = "completed";
	/// <summary>
	/// Stays null until Load has run.
	/// </summary>
	public static PlayerData Instance { get { return s_Instance; } }
	private static PlayerData s_Instance;

	public int stars;
	public int hints;
	public int coins;

	public int bestScore;

	public string usedPencil;
	public string usedGlass;
	public string usedWater;

	public bool isSubscribed;
	
	public bool isRated;
	public int rateCounter;

	public int userType;

	public string freePrizeCycle;
	public int freePrizeCycleIndex;

	public bool isBoughtBundle;
	/// <summary>
	/// Writing this field directly changes the flag without the RemoveAd call that the property
	/// setter makes.
	/// </summary>
	public bool m_IsRemoveAd;
	public bool isRemoveAd
	{
		set
		{
			m_IsRemoveAd = value;
			// Only true triggers RemoveAd; setting false just clears the flag.
			if(value)
			{
				MonoSingleton<GAdManager>.Instance.RemoveAd();
			}
		}
		get
		{
			return m_IsRemoveAd;
		}
	}
	private bool m_IsMuteMusic;
	public bool isMuteMusic
	{
		get
		{
			return m_IsMuteMusic;
		}
		set
		{
			m_IsMuteMusic = value;
			// Every assignment forwards the value to AudioManager, including the one made by Read.
			MonoSingleton<AudioManager>.Instance.SetMusicMute(value);
		}
	}
	private bool m_IsMuteSFX;
	public bool isMuteSFX
	{
		set
		{
			m_IsMuteSFX = value;
			MonoSingleton<AudioManager>.Instance.SetSFXMute(value);
		}
		get
		{
			return m_IsMuteSFX;
		}
	}



	/// <summary>
	/// Reused by every GetLevelPrefsKey call and cleared at the start of each.
	/// </summary>
	private StringBuilder m_sb = new StringBuilder();

	public void ChooseLevel(int level)
    { ChooseLevel("Main", level); }

	/// <summary>
	/// Stored under the class key with no subkey, for example "legacy_level", which CurrentLevel
	/// reads back.
	/// </summary>
	public void ChooseLevel(string levelClass, int level)
    {
        PlayerPrefs.SetInt(GetLevelPrefsKey(levelClass), level);
    }

	public void CompleteLevel(int level, int stars)
    { CompleteLevel("Main", level, stars); }

    /// <summary>
    /// Stars only ever rise. With 1 star stored for Main level 5, completing with 3 adds 2 to the
    /// stars total and stores 3 under "legacy_level_5". Completing with 1 afterwards changes
    /// nothing.
    /// </summary>
    public void CompleteLevel(string levelClass, int level, int stars)
    {
        int prevStars = LevelStars(levelClass, level);

        if (stars > prevStars)
        {
            if (levelClass == "Main")
            { this.stars += Mathf.Max(0, stars - prevStars); }

            PlayerPrefs.SetInt(GetLevelPrefsKey(levelClass, level.ToString()), stars);
        }

		// For non-Main classes, any completion at or past the class's level count marks the
		// challenge complete, whether or not the stars improved.
		if (levelClass != "Main")
        {
            if (level >= Assets.LevelCount(levelClass))
            {
				SetChallengeCompleted(levelClass, true);
            }
        }
    }

    public int CurrentLevel(string name)
    {
		// Returns 1 when no level has been chosen yet.
		return PlayerPrefs.GetInt(GetLevelPrefsKey(name), 1);
    }

    public int LevelStars(string levelClass, int level)
    {
		// Returns 0 for a level never completed.
		return PlayerPrefs.GetInt(GetLevelPrefsKey(levelClass, level.ToString()));
    }

	public void SetChallengeCompleted(string levelClass, bool completed)
	{
		// The key takes the form "level_X_completed" for class "X".
		PlayerPrefsX.SetBool(GetLevelPrefsKey(levelClass, SUBKEY_CHALLENGE_COMPLETE), completed);
	}

	public bool IsChallengeCompleted(string levelClass)
	{
		return PlayerPrefsX.GetBool(GetLevelPrefsKey(levelClass, SUBKEY_CHALLENGE_COMPLETE));
	}

    /// <summary>
    /// Main maps to "legacy_level" and any other class to "level_{class}". A null class formats to
    /// "level_". A null or empty subKey adds nothing, otherwise "_" and the subKey are appended.
    /// </summary>
    private string GetLevelPrefsKey(string levelClass, string subKey = null)
	{
		m_sb.Length = 0;
		if (levelClass != null && levelClass == "Main")
		{
			m_sb.Append(MAIN_LEVEL_PREFIX_PREF);
		}
		else
		{
			m_sb.Append(string.Format(NORMAL_LEVEL_PREFIX_PREF, levelClass));
		}
		if (!string.IsNullOrEmpty(subKey))
		{
			m_sb.Append(LEVEL_PREF_SEPERATOR);
			m_sb.Append(subKey);
		}

		return m_sb.ToString();
	}

	/// <summary>
	/// Swaps any cosmetic name that CosmeticDatabase no longer has for its default, and saves only
	/// when at least one was replaced.
	/// </summary>
	public void CheckTimeoutData()
	{
		bool hasChange = false;
		if(!MonoSingleton<CosmeticDatabase>.Instance.HasPencil(usedPencil))
		{
			hasChange = true;
			usedPencil = MonoSingleton<CosmeticDatabase>.Instance.GetDefaultPencilName();
		}
		if(!MonoSingleton<CosmeticDatabase>.Instance.HasWater(usedWater))
		{
			hasChange = true;
			usedWater = MonoSingleton<CosmeticDatabase>.Instance.GetDefaultWaterName();
		}
		if(!MonoSingleton<CosmeticDatabase>.Instance.HasGlass(usedGlass))
		{
			hasChange = true;
			usedGlass = MonoSingleton<CosmeticDatabase>.Instance.GetDefaultGlassName();
		}
		if(hasChange)
		{
			Save();
		}
	}
    // Saving and Loading

    public static void Load()
    {
        // A repeated Load keeps the existing instance and rereads prefs into it.
        if (s_Instance == null)
        { s_Instance = new PlayerData(); }

        s_Instance.Read();
    }

    public void Read()
    {
        stars = PlayerPrefs.GetInt(STARS_PREF);
        // A new player starts with the hint and coin counts from Config.Resource.
        hints = PlayerPrefs.GetInt(HINTS_PREF, Config.Resource.Hints);
        coins = PlayerPrefs.GetInt(COINS_PREF, Config.Resource.Coins);
        bestScore = PlayerPrefs.GetInt(BEST_SCORE_PREF);
        usedPencil = PlayerPrefs.GetString(USED_PENCIL_PREF, MonoSingleton<CosmeticDatabase>.Instance.GetDefaultPencilName());
        usedGlass = PlayerPrefs.GetString(USED_GLASS_PREF, MonoSingleton<CosmeticDatabase>.Instance.GetDefaultGlassName());
        usedWater = PlayerPrefs.GetString(USED_WATER_PREF, MonoSingleton<CosmeticDatabase>.Instance.GetDefaultWaterName());
        isSubscribed = PlayerPrefsX.GetBool(SUBSCRIBED_PREF, false);
        isRated = PlayerPrefsX.GetBool(RATE_PREF, false);
        rateCounter = PlayerPrefs.GetInt(RATE_COUNTER_PREF, 0);
        userType = PlayerPrefs.GetInt(USER_TYPE_PREF, (int)GA_UserType.USER_TYPE.SHUA_SHU);
        // CreateFreePrizeCycle runs on every Read, because the default argument is evaluated even
        // when the key exists.
        freePrizeCycle = PlayerPrefs.GetString(FREE_PRIZE_CYCLE_PREF, MonoSingleton<FreePrizeManager>.Instance.CreateFreePrizeCycle());
        freePrizeCycleIndex = PlayerPrefs.GetInt(FREE_PRIZE_CYCLE_INDEX_PREF, 0);
        // These assignments go through the properties, so AudioManager and GAdManager receive the
        // stored settings.
        isMuteMusic = PlayerPrefsX.GetBool(MUSIC_MUTE_PREF, false);
        isMuteSFX = PlayerPrefsX.GetBool(SFX_MUTE_PREF, false);

        isBoughtBundle = PlayerPrefsX.GetBool(BOUGHT_BUNDLE, false);

        isRemoveAd = PlayerPrefsX.GetBool(REMOVE_AD, false);


        // Hands the stored or newly created cycle string to FreePrizeManager.
        MonoSingleton<FreePrizeManager>.Instance.CycleFromString(freePrizeCycle);


	}

	/// <summary>
	/// Writes every field, but not the per-level keys, which ChooseLevel and CompleteLevel write
	/// immediately. The stars total only persists once Save runs.
	/// </summary>
	public void Save()
	{
		PlayerPrefs.SetInt(STARS_PREF, stars);
		PlayerPrefs.SetInt(HINTS_PREF, hints);
		PlayerPrefs.SetInt(COINS_PREF, coins);
		PlayerPrefs.SetInt(BEST_SCORE_PREF, bestScore);
		PlayerPrefs.SetString(USED_PENCIL_PREF, usedPencil);
		PlayerPrefs.SetString(USED_GLASS_PREF, usedGlass);
		PlayerPrefs.SetString(USED_WATER_PREF, usedWater);
		PlayerPrefsX.SetBool(SUBSCRIBED_PREF, isSubscribed);
        PlayerPrefsX.SetBool(RATE_PREF, isRated);
        PlayerPrefs.SetInt(RATE_COUNTER_PREF, rateCounter);
        PlayerPrefs.SetInt(USER_TYPE_PREF, userType);
        PlayerPrefs.SetString(FREE_PRIZE_CYCLE_PREF, freePrizeCycle);
        PlayerPrefs.SetInt(FREE_PRIZE_CYCLE_INDEX_PREF, freePrizeCycleIndex);
        PlayerPrefsX.SetBool(MUSIC_MUTE_PREF, isMuteMusic);
        PlayerPrefsX.SetBool(SFX_MUTE_PREF, isMuteSFX);
        PlayerPrefsX.SetBool(BOUGHT_BUNDLE, isBoughtBundle);
        PlayerPrefsX.SetBool(REMOVE_AD, isRemoveAd);
	}
}
