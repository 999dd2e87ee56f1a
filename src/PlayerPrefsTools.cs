using UnityEngine;

/// <summary> PlayerPrefs 中的开关 </summary>
public static class PlayerPrefsTools
{
    public const string IsShowShowInterstitialKey = "IsShowShowInterstitial";

    /// <summary> 是否显示插屏广告，存为 1 或 0 </summary>
    public static void SetIsShowShowInterstitial(bool isShow)
    {
        PlayerPrefs.SetInt(IsShowShowInterstitialKey, isShow ? 1 : 0);
        PlayerPrefs.Save();
    }
}
