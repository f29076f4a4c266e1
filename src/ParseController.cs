/*
 * Gives static access to the Parse backend. It lazily initialises the client, logs in with
 * Facebook credentials, and loads or saves the player's save text as a Parse file. All work runs
 * as coroutines on a hidden ParseInitializeBehaviour object that Init creates. A shared
 * ParseUserData holds the logged-in user and the save-file reference. Login must succeed first,
 * and until then loading and saving report failure through their callbacks. The static
 * lastCoroutine holds the latest fetch or save coroutine, which later steps stop before starting
 * the next.
 */
using UnityEngine;
using System.Text;
using Parse;
using System;
using System.Collections;
using System.Collections.Generic;


public class ParseController : MonoBehaviour
{

    public delegate void LoginDelegate(bool success, ParseUser user);

    public delegate void LoadPlayerDataDelegate(bool success, string data);

    public delegate void SavePlayerDataDelegate(bool success);

    private const string PARSE_DEBUG = "PARSE / ";
    private const string APP_ID = "YOUR_PARSE_APPLICATION_ID";
    private const string DOT_NET_KEY = "YOUR_PARSE_DOTNET_KEY";

    /// <summary>
    /// This object hosts every coroutine, and the public entry points return without calling back
    /// when it is null.
    /// </summary>
    private static ParseInitializeBehaviour _Instance;

    /// <summary>
    /// Created on the first successful login; later logins only replace its user.
    /// </summary>
    private static ParseUserData _userData;

    protected static bool _initialised = false;
    protected static void Init()
    {
        // Init runs at most once: after the first call, _initialised stays set even if the host
        // object is later destroyed.
        if (_Instance != null)
        {
            return;
        }

        if (_initialised)
        {
            return;
        }
        _initialised = true;

        Debug.Log(PARSE_DEBUG + "Init Parse Client");
        ParseClient.Initialize(APP_ID, DOT_NET_KEY);

        var go = new GameObject("Parse Controller");
        // The object is kept inactive while the component is added, so its Awake waits until the
        // ids are assigned and then runs on SetActive(true).
        go.SetActive(false);
        _Instance = go.AddComponent<ParseInitializeBehaviour>();
        _Instance.applicationID = APP_ID;
        _Instance.dotnetKey = DOT_NET_KEY;
        go.SetActive(true);


    }

    public static void Login(string userId, string accessToken, DateTime tokenExpiration, LoginDelegate onComplete)
    {

        Init();

        if (_Instance == null)
        {
            return;
        }

        _Instance.StartCoroutine(LoginCoroutine(userId, accessToken, tokenExpiration, onComplete));

    }

    /// <summary>
    /// Only unlinks Facebook from the stored Parse user, and does nothing when no login has
    /// completed.
    /// </summary>
    public static void logout()
    {
        if (_userData != null && _userData.user != null)
        {
            ParseFacebookUtils.UnlinkAsync(_userData.user);
        }
    }

    protected static IEnumerator LoginCoroutine(string userId, string accessToken, DateTime tokenExpiration, ParseController.LoginDelegate onComplete)
    {
        Debug.Log(PARSE_DEBUG + " / LoginCoroutine");
        var loginTask = ParseFacebookUtils.LogInAsync(userId, accessToken, tokenExpiration);

        while (!loginTask.IsCompleted)
        {
            yield return null;
        }

        Debug.Log("Login: completed: " + loginTask.IsCompleted + "\nIsFaulted: " + loginTask.IsFaulted + "\nIsCanceled: " + loginTask.IsCanceled);

        // Success needs a task that is neither faulted nor cancelled and that returned a user.
        if (!loginTask.IsCanceled && !loginTask.IsFaulted && loginTask.Result != null)
        {
            ParseUser user = loginTask.Result;
            // The new ACL grants this user access and turns off public read and write.
            ParseACL userACL = new ParseACL(user);
            userACL.PublicReadAccess = false;
            userACL.PublicWriteAccess = false;
            user.ACL = userACL;

            if (_userData == null)
            {
                _userData = new ParseUserData(loginTask.Result);
            }
            else
            {
                _userData.user = loginTask.Result;
            }

            Debug.Log(PARSE_DEBUG + " /  Login Success" +
                      " / Email: " + user.Email +
                      ", Username: " + user.Username);
            if (onComplete != null)
            {
                onComplete(true, user);
            }
        }
        else
        {
            Debug.LogException(loginTask.Exception);
            Debug.Log(PARSE_DEBUG + " / Login Failed");
            if (onComplete != null)
            {
                onComplete(false, null);
            }
        }
    }

    // ----------------------------------------------------
    // Driving data

    public static void LoadPlayerData(LoadPlayerDataDelegate onComplete)
    {
        Init();

        Debug.Log(PARSE_DEBUG + "LoadPlayerData");
        if (_Instance == null)
        {
            return;
        }

        // With no logged-in user, the callback gets (false, null) at once.
        if (_userData == null)
        {
            if (onComplete != null)
            {
                onComplete(false, null);
            }
            return;
        }

        lastCoroutine = _Instance.StartCoroutine(_userData.Fetch((bool success, ParseObject data) =>
        {

            if (success && data != null)
            {
                if (_Instance == null)
                {
                    return;
                }


                Debug.Log(PARSE_DEBUG + "LoadPlayerData success");


                // The fetch coroutine is stopped before the save-file download begins.
                if (lastCoroutine != null)
                {
                    _Instance.StopCoroutine(lastCoroutine);
                }

                _Instance.StartCoroutine(LoadSaveFileCoroutine(onComplete));

            }
            else
            {
                Debug.Log(PARSE_DEBUG + "LoadPlayerData failed");
                if (onComplete != null)
                {
                    onComplete(false, null);
                }

            }

        }));
    }

    static Coroutine lastCoroutine;

    public static IEnumerator LoadSaveFileCoroutine(LoadPlayerDataDelegate onComplete = null)
    {
        Debug.Log(PARSE_DEBUG + "LoadSaveFile");

        ParseFile saveFile = _userData != null ? _userData.saveFile : null;
        Debug.Log(PARSE_DEBUG + "" + saveFile);

        // Without a saved file or URL, loading reports (false, null).
        if (saveFile == null || saveFile.Url == null || saveFile.Url.AbsoluteUri == null)
        {
            if (lastCoroutine != null && _Instance != null)
            {
                _Instance.StopCoroutine(lastCoroutine);
            }

            if (onComplete != null)
            {
                onComplete(false, null);
            }
            yield return null;
            yield break;
        }

        Debug.Log(PARSE_DEBUG + "URL: " + saveFile.Url.AbsoluteUri);
        var saveFileRequest = new WWW(saveFile.Url.AbsoluteUri);
        yield return saveFileRequest;


        if (onComplete != null)
        {
            // Success means WWW returned no error, and the response text is passed either way.
            onComplete(string.IsNullOrEmpty(saveFileRequest.error), saveFileRequest.text);
        }

    }

    // ----------------------------------------------------
    // Melderel data

    public static void SavePlayerData(string saveData, SavePlayerDataDelegate onComplete = null)
    {

        Init();

        Debug.Log(PARSE_DEBUG + "SavePlayerData");
        if (_Instance == null)
        {
            return;
        }

        if (_userData == null)
        {
            if (onComplete != null)
            {
                onComplete(false);
            }
            return;
        }

        lastCoroutine = _Instance.StartCoroutine(SavePlayerDataCoroutine(saveData, onComplete));
    }

    protected static IEnumerator SavePlayerDataCoroutine(string saveData, SavePlayerDataDelegate onComplete)
    {

        Debug.Log(PARSE_DEBUG + "SavePlayerDataCoroutine");
        // Null or empty text is rejected before any upload.
        if (string.IsNullOrEmpty(saveData))
        {
            Debug.Log(PARSE_DEBUG + "Save Data Is Null");
            if (onComplete != null)
            {
                onComplete(false);
            }
            yield return null; yield break;
        }

        var data = Encoding.UTF8.GetBytes(saveData);

        // The text is uploaded as UTF-8 bytes in a new file named saveData.txt on each save.
        ParseFile file = new ParseFile("saveData.txt", data);

        var task = file.SaveAsync();
        Debug.Log("Sending");
        while (!task.IsCompleted)
        {
            yield return null;
        }

        Debug.Log("Save File Async: completed: " + task.IsCompleted + "\nIsFaulted: " + task.IsFaulted + "\nIsCanceled: " + task.IsCanceled);

        if (!task.IsFaulted && !task.IsCanceled)
        {
            // Only after the upload succeeds does the user data point to the new file. Commit then
            // stores it, and its result goes to onComplete.
            _userData.saveFile = file;

            if (lastCoroutine != null)
            {
                _Instance.StopCoroutine(lastCoroutine);
            }

            _Instance.StartCoroutine(_userData.Commit((bool success) =>
            {

                if (onComplete != null)
                {
                    onComplete(success);
                }

            }));
        }
        else
        {
            // A faulted or cancelled upload reports false and leaves the previous file reference
            // unchanged.
            if (onComplete != null)
            {
                onComplete(false);
            }
        }
    }

}
