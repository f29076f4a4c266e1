/*
 * Links Facebook login to the Parse backend, on Android and iOS only. After FB.Init, or after an
 * explicit login, a logged-in session is passed to ParseController.Login. The user's email is then
 * read from the Graph API and saved on the Parse user, and a private role named user is created
 * for them. Finally their player data is loaded into SaveManager. Each step starts the next one
 * from its callback or coroutine, and the button stored by facebookButtonPress has its label
 * refreshed along the way.
 */
using UnityEngine;
using System.Collections.Generic;

using Facebook;
using Facebook.Unity;
using Parse;

public class FacebookManager : MonoBehaviour {

    protected FacebookButton button;

    /// <summary>
    /// Other platforms skip initialisation and always report not logged in.
    /// </summary>
    public static bool supportsFacebook {
        get {
            return Application.platform==RuntimePlatform.Android || Application.platform==RuntimePlatform.IPhonePlayer;
        }
    }

    void Awake() {

        if (!supportsFacebook) {
            // Not supported on other platforms
            return;
        }
    
        FB.Init(delegate() {
            Debug.Log( "Facebook Initialised" );
            OnFacebookInit();
        },isUnityShown => {
            Debug.Log("isUnityShown: " + isUnityShown);
        });
    }

    public void ConnectToFacebook() {

        if (!supportsFacebook) {
            // Not supported on other platforms
            return;
        }

        // Only the email read permission is requested. The label refreshes whatever the outcome,
        // and the Parse chain starts only when FB.IsLoggedIn.
        FB.LogInWithReadPermissions(new List<string>{ "email" }, (ILoginResult result) => {

            if (button!=null) {
                button.refreshImage();
            }

            if (FB.IsLoggedIn) {
                OnFacebookConnect();
            } else {

            }

        });

    }

    void DisconnectFromFacebook() {
        Debug.Log("logging out of parse");
        // Parse is unlinked before Facebook logs out.
        ParseController.logout();
        Debug.Log("logging out of facebook");
        FB.LogOut();
    }

    void OnFacebookInit() {

        if (button!=null) {
            button.refreshImage();
        }

        if (FB.IsLoggedIn) {
            OnFacebookConnect();
        } else {

        }

    }

    void OnFacebookConnect() {

        Debug.Log("ParseController Login");

        Debug.Log(AccessToken.CurrentAccessToken.UserId);

        ParseController.Login(AccessToken.CurrentAccessToken.UserId, AccessToken.CurrentAccessToken.TokenString, AccessToken.CurrentAccessToken.ExpirationTime, (bool success, ParseUser user) => {

            if (button!=null) {
                button.refreshImage();
            }

            Debug.Log("ParseController Login / success: " + success);

            // The chain continues only when Parse reports success and returns a user.
            if (success && user != null) {
                OnFacebookLoginComplete(user);
            } else {
            }
        });

    }

    void OnFacebookLoginComplete(ParseUser user) {
        Debug.Log("OnFacebookLoginComplete");
        FB.API("/me?scope=email", HttpMethod.GET, (IGraphResult result) => {
            StartCoroutine(EmailFetchComplete(user, result));
        });
    }

    static Coroutine lastCoroutine;

    System.Collections.IEnumerator EmailFetchComplete(ParseUser user, IGraphResult result) {
        Debug.Log("Email Fetched");
        // A missing dictionary, a missing email key or a non-string value leaves email null. The
        // save is then skipped, but the role step still runs.
        var responseData = result.ResultDictionary as Dictionary<string, object>;

        object emailValue = null;
        string email = null;
        if (responseData != null) {
            responseData.TryGetValue("email", out emailValue);
        }
        email = emailValue as string;

        if (!string.IsNullOrEmpty(email)) {
            user.Email = email;
            var t = user.SaveAsync();
            // The Parse task is polled once per frame, so the coroutine waits without blocking the
            // main thread.
            while (!t.IsCompleted) {
                yield return null;
            }
        }

        if (lastCoroutine != null) {
            StopCoroutine(lastCoroutine);
        }
        StartCoroutine(OnEmailHuntComplete(user));

    }

    System.Collections.IEnumerator OnEmailHuntComplete(ParseUser user) {
        Debug.Log("OnEmailHuntComplete");
        // The role's ACL disables public read and write access.
        ParseACL acl = new ParseACL();
        acl.PublicReadAccess = false;
        acl.PublicWriteAccess = false;
        ParseRole role = new ParseRole("user", acl);

        role.Users.Add(user);

        var t = role.SaveAsync();
        while (!t.IsCompleted) {
            yield return null;
        }

        if (lastCoroutine != null) {
            StopCoroutine(lastCoroutine);
        }

        OnUserRoleCreated(user);
    }

    void OnUserRoleCreated(ParseUser user) {
        Debug.Log("OnUserRoleCreated");
        ParseController.LoadPlayerData((bool success, string data) => {
            Debug.Log("LoadPlayerData / success: " + success);
            if (success) {
                // The downloaded save text replaces the local slots only when loading succeeded.
                SaveManager.UpdateSlotsInternal(data);
            }
        });
    }

    public static bool isFacebookLoggedIn() {

        if (!supportsFacebook) {
            // Not supported on other platforms
            return false;
        }

        return FB.IsLoggedIn;
    }

    public void facebookButtonPress(FacebookButton buttonFB) {

        if (!supportsFacebook) {
            // Not supported on other platforms
            return;
        }
        button = buttonFB;

        if (isFacebookLoggedIn()) {
            Debug.Log("disconnecting from facebook");
            DisconnectFromFacebook();
        } else {
            Debug.Log("connecting to facebook");
            ConnectToFacebook();
        }

    }

}
