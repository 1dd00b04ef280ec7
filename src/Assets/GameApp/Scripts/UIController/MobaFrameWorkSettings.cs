/*
 * Holds compile-time constants for the keychain service names, the keychain group and the
 * framework key; MobaFrameWorkConnection passes the release service name and the group to
 * MobaFramework.Setup.
 */
using UnityEngine;

public class MobaFrameWorkSettings : MonoBehaviour
{
    public const string KeychainGroup = "YOUR_TEAM_ID.keychain.group";
    public const string ReleaseKeychainServiceName = "com.example.keychain.service.ore";
    public const string DevelopKeychainServiceName = "com.example.keychain.service.ore";

    /// <summary>フレームワークキー の値を記述してください</summary>
    public const string FrameworkKey = "YOUR_FRAMEWORK_KEY";
}
