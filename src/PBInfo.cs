using UnityEngine;
using System;
using System.Collections;
using System.Text;

/// <summary>
/// Lives on the global object. Watches the orientation and the app's pause, finds the main UI
/// camera, and holds the small helpers the ad, purchase and dictionary code share.
/// </summary>
public class PBInfo : MonoBehaviour
{
    // never null: callers call these without a check
    public static OnOrientationChanged onOrientationChanged = () => { };
    public static OnResumeAfterPause onResumeAfterPause = () => { };

    public static bool isLandscaped;
    public static Camera MainUICamera;

    static PBInfo m_instance;
    static bool m_checkedOrientation;
    static bool m_lastCheckedLandscape;

    void Awake()
    {
        m_instance = this;
        isLandscaped = Screen.width > Screen.height;
    }

    void Update()
    {
        bool landscape = Screen.width > Screen.height;
        if (landscape != isLandscaped) {
            isLandscaped = landscape;
            onOrientationChanged();
        }
    }

    void OnApplicationPause(bool paused)
    {
        if (!paused) {
            onResumeAfterPause();
        }
    }

    /// <summary>
    /// True when isLandscaped differs from what it was at the previous call, and on the first call.
    /// </summary>
    public static bool DidOrientationChange()
    {
        bool changed = !m_checkedOrientation || m_lastCheckedLandscape != isLandscaped;
        m_checkedOrientation = true;
        m_lastCheckedLandscape = isLandscaped;
        return changed;
    }

    public static Camera GetMainUICamera()
    {
        if (MainUICamera == null) {
            foreach (Camera cam in FindObjectsOfType(typeof(Camera)) as Camera[]) {
                if (cam.GetComponent<UICamera>() != null) {
                    MainUICamera = cam;
                    break;
                }
            }
        }
        return MainUICamera;
    }

    /// <summary>
    /// Leaves the banner strip to the ad camera: every other camera gets the rest of the screen.
    /// </summary>
    public static void adjustCameraForAdSpace(Camera cam, bool adAtTop, int adLayer)
    {
        if (cam.gameObject.layer == adLayer) {
            return;
        }

        Rect rt = cam.rect;
        rt.y = adAtTop ? 0 : AdManager.adHeight / Screen.height;
        rt.height = 1.0f - AdManager.adHeight / Screen.height;
        cam.rect = rt;
    }

    public static string CurrentFileTimeUTC(int offsetSeconds)
    {
        return DateTime.UtcNow.AddSeconds(offsetSeconds).ToFileTimeUtc().ToString();
    }

    public static float secondsSinceFileTimeUTC(string fileTime)
    {
        return (float)(DateTime.UtcNow - DateTime.FromFileTimeUtc(long.Parse(fileTime))).TotalSeconds;
    }

    public static byte[] XorStringWithKey(string text, string key)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        byte[] keyBytes = Encoding.UTF8.GetBytes(key);
        for (int i = 0; i < bytes.Length; i++) {
            bytes[i] ^= keyBytes[i % keyBytes.Length];
        }
        return bytes;
    }

    public static string BytesToHexString(byte[] bytes)
    {
        StringBuilder hex = new StringBuilder(bytes.Length * 2);
        foreach (byte b in bytes) {
            hex.Append(b.ToString("x2"));
        }
        return hex.ToString();
    }

    public static void GetStringFromURL(string url, Action<string> callback, string failResult)
    {
        m_instance.StartCoroutine(FetchURL(url, callback, failResult));
    }

    static IEnumerator FetchURL(string url, Action<string> callback, string failResult)
    {
        WWW www = new WWW(url);
        yield return www;

        if (string.IsNullOrEmpty(www.error)) {
            callback(www.text);
        } else {
            Log("Request failed: " + www.error);
            callback(failResult);
        }
    }

    public static void Log(string message)
    {
        Debug.Log(message);
    }
}
