/*
 * Keeps two unlock flags, one for ads-free and one for the full-version upgrade, stored as
 * PlayerPrefs keys named after the SpecialIapType values. The public getters load both flags from
 * PlayerPrefs on first read. SetIap sets the matching flag and writes its key.
 */
using UnityEngine;

public class SpecialIapHandler
{
    public static bool adsDisabled { get { Init(); return adsDisabledInternal; } }
    public static bool fullVersionActive { get { Init(); return fullVersionInternal; } }

    private static bool adsDisabledInternal = false;
    private static bool fullVersionInternal = false;
    private static bool initialized = false;

    public static void SetIap(string _id)
    {
        // Each call unlocks at most one flag; an id that is unknown or already unlocked changes
        // nothing.
        if (!adsDisabledInternal && SpecialIapType.adsFree.ToString().Equals(_id))
        {
            adsDisabledInternal = true;
            PlayerPrefs.SetInt(SpecialIapType.adsFree.ToString(), 1);
        }
        else if (!fullVersionInternal && SpecialIapType.fullVersionUpgrade.ToString().Equals(_id))
        {
            fullVersionInternal = true;
            PlayerPrefs.SetInt(SpecialIapType.fullVersionUpgrade.ToString(), 1);
        }
    }

    private static void Init()
    {
        if (!initialized)
        {
            // Only the key's presence counts, whatever value is stored.
            adsDisabledInternal = PlayerPrefs.HasKey(SpecialIapType.adsFree.ToString());
            fullVersionInternal = PlayerPrefs.HasKey(SpecialIapType.fullVersionUpgrade.ToString());
            initialized = true;
        }
    }
}
