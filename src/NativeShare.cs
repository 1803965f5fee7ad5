/*
 * Shares a screenshot with text through an Android send intent. Share(string) decides the market
 * link from AdsManager. A coroutine then captures the screen, waits for end of frame and calls the
 * five-argument Share. That overload builds an ACTION_SEND intent with the image as a stream and
 * the message as text, and opens it in a chooser from the current Unity activity. The
 * addMarketLink field carries state between the two steps: the first sets it and the second reads
 * it.
 */
using System.Collections;
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    public bool addMarketLink = false;

    public string ScreenshotName = "screenshot.png";
    public string messageFormat = "Share message";
    public string url = string.Empty;
    public string subject = string.Empty;
    public string chooserTitle = "Share with...";

    public void Share(string shareText)
    {
        string shotMediaPath = Application.persistentDataPath + "/" + ScreenshotName;

        // Overwrites any inspector value on every call; url keeps its previous value unless the
        // market is Google Play.
        addMarketLink = AdsManager.Instance.market == AdsManager.Market.GooglePlay;
        if (addMarketLink)
        { 
            url = AdsManager.Instance.MarketUrl;
        }

        // The intent is sent once the capture has been written, at the end of the frame.
        StartCoroutine(MakeScreenShot(ScreenshotName, () => Share(shareText, shotMediaPath, url, subject, chooserTitle)));
    }

    public void Share(string shareText, string imagePath, string url, string subject = "", string chooserTitle = "Share")
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + imagePath);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        intentObject.Call<AndroidJavaObject>("setType", "image/png");

        string message = shareText;

        // Reads the field, not a parameter, so the url is appended only if addMarketLink was
        // already true before this call.
        if (addMarketLink)
        {
            message += "\n" + url;
        }

        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);


        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, chooserTitle);
        currentActivity.Call("startActivity", jChooser);
    }

    private delegate void ScreenShotCaptureDelegate();

    private IEnumerator MakeScreenShot(string fileName, ScreenShotCaptureDelegate onScreenShotCaptured)
    {
        Application.CaptureScreenshot(fileName);
        yield return new WaitForEndOfFrame();

        if (onScreenShotCaptured != null)
            onScreenShotCaptured();
    }

    /// <summary>
    /// Fills {0} in messageFormat with the product name; the default text has no placeholder and
    /// passes through unchanged.
    /// </summary>
    public void Share()
    {
        Share(string.Format(this.messageFormat, Application.productName));
    }
}
