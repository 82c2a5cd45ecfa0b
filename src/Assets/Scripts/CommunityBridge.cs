/*
 * Opens the game's community on Android. The static handler resolves the CommunityBridge in the
 * scene and asks the package manager whether one particular community app can be launched. If it
 * can, a VIEW intent with that app's custom-scheme link is started from the current activity;
 * otherwise the same community opens as a web page in the browser.
 */
using System;
using UnityEngine;

public class CommunityBridge : MonoBehaviour
{
    private static CommunityBridge _instance;
    private static CommunityBridge instance
    {
        get
        {
            // Resolved lazily with FindObjectOfType and then cached, so a CommunityBridge must
            // exist in the scene when the handler is first called.
            if (_instance == null)
                _instance = FindObjectOfType<CommunityBridge>();

            return _instance;
        }
    }

    private void OpenOfficialCommunity_android()
    {
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager"))
        {
            AndroidJavaObject lobiPackageIntent = null;
            // A lookup that returns null and a thrown Java exception both leave this null, so
            // either one counts as the app not being installed.
            try
            {
                lobiPackageIntent = packageManager.Call<AndroidJavaObject>(
                    "getLaunchIntentForPackage", "com.kayac.nakamap"
                );
            }
            catch (Exception)
            {
            }

            if (lobiPackageIntent == null)
            {
                Application.OpenURL("https://web.lobi.co/game/osirius?backScheme=ilcaapps.osr:");
            }
            else
            {
                // The launch intent only proves that the app exists, so it is released here and a
                // separate VIEW intent is built for the deep link.
                lobiPackageIntent.Dispose();

                using (AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent"))
                using (AndroidJavaClass uri = new AndroidJavaClass("android.net.Uri"))
                {
                    intent.Call<AndroidJavaObject>("setAction", "android.intent.action.VIEW");
                    intent.Call<AndroidJavaObject>(
                        "setData",
                        uri.CallStatic<AndroidJavaObject>("parse", "lobi://game_community?gameId=osirius&backScheme=ilcaapps.osr:")
                    );
                    currentActivity.Call("startActivity", intent);
                }
            }
        }
    }

    public static void officialCommunityHandler()
    {
        instance.OpenOfficialCommunity_android();
    }
}
