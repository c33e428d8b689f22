/*
 * A static share helper whose available flag the static constructor sets to true. ShareScreenShot
 * deletes any old screenshot.png so the polling coroutine waits for the new file rather than
 * finding the previous one. It then requests a capture into persistentDataPath. Once the file
 * exists, the coroutine shares it through PBInfo with a caption built from the project properties
 * and reports true.
 */
using UnityEngine;
using System.Collections;
using System;

public static class SocialManager {

    public static bool available { get; private set; }

    public static void ShareURL(string caption, string URL, bool forceFacebook = false) {
        if (available) {
            PBInfo.ShareScreenShot(null, caption, URL, forceFacebook);
        }
    }

    static SocialManager() {
        available = true;
        Debug.Log("SocialManager always available on this device");
    }

    public static void ShareScreenShot(Action<bool> shareComplete) {
        if (!available) {
            Debug.Log("Share not available!");
            shareComplete(false);
            return;
        }
        System.IO.File.Delete(Application.persistentDataPath + "/screenshot.png");
        Application.CaptureScreenshot("screenshot.png");
        Debug.Log("SCREENSHOT SAVED TO: " + Application.persistentDataPath + "/screenshot.png");        

        PBInfo.Instance.StartCoroutine(shareScreenShot(shareComplete));        
    }

    /// <summary>
    /// Removes spaces, double quotes and single quotes, trims, and upper-cases the result. For
    /// example, "My Game's Name" becomes "#MYGAMESNAME".
    /// </summary>
    static string hashTagFromName(string name) {
        name = name.Replace(" ", string.Empty);
        name = name.Replace("\"", string.Empty);
        name = name.Replace("'", string.Empty);
        name = name.Trim();

        return "#" + name.ToUpper();
    }
    /// <summary>
    /// Counts 0.1-second waits in shareScreenShot and is reset before each wait loop.
    /// </summary>
    static int elapsedTime = 0;
    static IEnumerator shareScreenShot( Action<bool> shareComplete = null) {
        elapsedTime = 0;
        // Polls up to 40 times, about 4 seconds, for the file. On timeout it exits without calling
        // shareComplete.
        while (!System.IO.File.Exists(Application.persistentDataPath + "/screenshot.png")) {
            yield return new WaitForSeconds(0.1f);
            elapsedTime++;
            if (elapsedTime > 40) {
                Debug.Log("Screenshot took to long to create...");
                yield break;
            }
        }
        
        Debug.Log("screenshot exists: " + Application.persistentDataPath + "/screenshot.png");

        /* Wait for the cpature to finish */
        elapsedTime = 0;
        // Makes five more 0.1-second waits, about half a second, after the file first appears.
        while (elapsedTime < 5) {
            yield return new WaitForSeconds(0.1f);
            elapsedTime++;
        }

        string extraText = "Check out my '" + PBProjectProperties.AppTitle + "' score, by " + PBProjectProperties.CompanyURL + ", " + hashTagFromName(PBProjectProperties.AppTitle);
                        
        PBInfo.ShareScreenShot(Application.persistentDataPath + "/screenshot.png", extraText, "Re:" + PBProjectProperties.AppTitle);
        
        shareComplete(true);
    }
}
