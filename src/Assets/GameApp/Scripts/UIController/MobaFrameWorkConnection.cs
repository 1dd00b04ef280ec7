using UnityEngine;
using Obnedor;

/// <summary>
/// Sets up MobaFramework
/// </summary>
public class MobaFrameWorkConnection : MonoBehaviour
{
    void Awake()
    {
        // Setup runs in Awake, ahead of any Start in the same scene load, so BaseURL is filled
        // before other components read it.
        init();
    }

    /// <summary>
    ///取得したBaseURLが固定でないときに、URLを何度も取得する（URLが固定のときは何度取得してもおなじURLなので問題ない）。
    /// </summary>
    public void init()
    {
        //url for non encrypt packet header
        MobaFramework.Init();

        //url and keys for encrypt packet header						
        MobaFramework.Setup(
            MFRequest.ServerPhpURL + "/server.php",
            "YOUR_BASE_KEY",
            "YOUR_BASE_IV",
            "YOUR_SIGNATURE_KEY",
            "YOUR_SIGNATURE_IV",
            MobaFrameWorkSettings.ReleaseKeychainServiceName,//this is original key for Keychain on device
            MobaFrameWorkSettings.KeychainGroup,
            "YOUR_KEY_NAME");

        //Setup BaseURL (from server.php)
        if (MobaFramework.SetupBaseHostpath())
        {
            DeviceConsole.Log("BaseURL = " + MobaFramework.GetBaseHostpath());
            // The BaseURL setter ignores empty strings, so an empty lookup result leaves the
            // previous URL in place.
            MFRequest.BaseURL = MobaFramework.GetBaseHostpath();
            MobaFramework.AddFrameworkSite(MFRequest.BaseURL);
        }
        else
        {
            DeviceConsole.Log("BaseURL not get ");
        }
    }

    void Start()
    {
    }

    void OnGUI()
    {
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Teardown happens only when pausing; resuming does nothing here.
        if (pauseStatus)
            MobaFramework.Destroy();
    }
}
