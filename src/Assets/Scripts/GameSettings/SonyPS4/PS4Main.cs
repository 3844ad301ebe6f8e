/*
 * Brings up the Sony NP toolkit and signs the user in: Init registers log and user callbacks, then
 * starts NP initialization, and OnNPInitialized then starts sign-in. Either a successful sign-in
 * or a sign-in error sets HasInitialized; the other callbacks only log.
 */
using Sony.NP;
using Sony.NP.Messages;
using UnityEngine;

public static class PS4Main
{
    public static bool HasInitialized = false;
    public static void Init()
    {
        // All handlers are attached before InitializeWithNpAgeRating is called, so the initialized
        // callback that starts sign-in is already in place.
        Sony.NP.Main.enableInternalLogging = true;

        // Setup the EventHandler delegates
        Sony.NP.Main.OnNPInitialized += OnNPInitialized;
        Sony.NP.Main.OnLog += OnLog;
        Sony.NP.Main.OnLogWarning += OnLogWarning;
        Sony.NP.Main.OnLogError += OnLogError;

        User.OnSignedIn += OnSignedIn;
        User.OnSignedOut += OnSignedOut;
        User.OnSignInError += OnSignInError;
        User.OnUserProfileError += OnUserProfileError;

        // initialize NP
        Sony.NP.Main.InitializeWithNpAgeRating(Sony.NP.Main.kNpToolkitCreate_CacheTrophyIcons, 0);

    UnityEngine.Debug.Log("[PS4Main] Initializing NP...");
    }


    static void OnLog(PluginMessage msg)
    {
        UnityEngine.Debug.Log("[PS4Main] " + msg.Text);
    }

    static void OnLogWarning(PluginMessage msg)
    {
        UnityEngine.Debug.LogWarning("[PS4Main] WARNING: " + msg.Text);
    }

    static void OnLogError(PluginMessage msg)
    {
        UnityEngine.Debug.LogWarning("[PS4Main] ERROR: " + msg.Text);
    }

    // Called once NP has been initialized; starts the sign-in.
    static void OnNPInitialized(PluginMessage msg)
    {
        UnityEngine.Debug.Log("[PS4Main] Begin sign in");
        User.SignIn();
    }

    static void OnSignedIn(PluginMessage msg)
    {
        UnityEngine.Debug.Log("[PS4Main] Signed In");
        HasInitialized = true;
    }

    static void OnSignedOut(PluginMessage msg)
    {
        UnityEngine.Debug.Log("[PS4Main] Signed Out");
    }

    static void OnSignInError(PluginMessage msg)
    {
        ResultCode resultCode = new ResultCode();
        // GetLastSignInError fills resultCode with a class name, an error and an SCE code, and the
        // log shows the SCE code as eight hex digits.
        User.GetLastSignInError(out resultCode);
        UnityEngine.Debug.Log("[PS4Main] " + resultCode.className + ": " + resultCode.lastError +
            ", sce error 0x" + resultCode.lastErrorSCE.ToString("X8"));
        // This is set on failure too, so HasInitialized means the sign-in attempt has ended, not
        // that it succeeded.
        HasInitialized = true;
    }

    static void OnUserProfileError(PluginMessage msg)
    {
        UnityEngine.Debug.Log("[PS4Main] User Profile Error");
    }

}
