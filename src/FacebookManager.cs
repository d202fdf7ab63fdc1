/*
 * Runs one picture-sharing flow through the Facebook Unity SDK. SharePicture stores the picture,
 * the post texts and a result delegate, then LoginPlayer checks the network and logs in with
 * publish permissions. CheckIfCanSendPicture fetches whatever is still missing, first granted
 * permissions and then the player ID, and each Graph callback calls it again. Once both are known,
 * cSharePicture uploads the PNG to the game server and SharePictureToFacebook posts a feed share
 * linking to it. Each outcome along the way is reported through SendSharePictureCallback, and a
 * new SharePicture call replaces the pending picture and delegate.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Net;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A singlton class
/// Manage Facebook API
/// </summary>
public class FacebookManager: MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so with several instances the one that awoke last is the one referenced here.
    /// </summary>
    public static FacebookManager _instance;

    /// <summary>
    /// UI to display debuginfos, will ultimately be removed when in on prod ?
    /// </summary>
    /// <value>The debug text.</value>
    public Text debugText;
    /// <summary>
    /// Second optional debug output; addDebugText writes to whichever of the two outputs are
    /// assigned.
    /// </summary>
    public UILabel nguiDebugText;

    // Awake function from Unity's MonoBehavior
    public void Awake()
    {
        _instance = this;
        // The SDK is initialized once per app; a component that finds it already initialized only
        // signals app activation.
        if (!Facebook.Unity.FB.IsInitialized) {
            // Initialize the Facebook SDK
            Facebook.Unity.FB.Init(OnFacebookInitComplete, OnHideUnity);
        } else {
            // Already initialized, signal an app activation App Event
            Facebook.Unity.FB.ActivateApp();
        }
    }

    /// <summary>
    /// API url on game server
    /// </summary>
    const string _serverUrl = "http://game-server.example/php_scripts/screenshot_upload.php"; //FOR Web GL people

    /// <summary>
    /// Probed by CheckConnection before each login attempt; only an HTTP 200 reply counts as being
    /// online.
    /// </summary>
    const string _connectionCheckUrl = "http://game-server.example";
    List<string> _fbReadPermissions = new List<string>{"public_profile"};
    List<string> _fbPublishPermissions = new List<string>{"publish_actions"};

    /// <summary>
    /// Static, like _allPlayerPermissionGranted, so the cached ID and permission state outlive this
    /// component and are cleared only by LogoutPlayer.
    /// </summary>
    static string _playerFacebookID = string.Empty;
    public enum SharePictureStatus
    {
        MISSING_PERMISSION = 0,
        MISSING_FACEBOOK_PLAYER_ID = 1,
        ALL_CLEAR = 777
    }
    Action<bool> checkPermissionCallback;
    static bool _allPlayerPermissionGranted;
    /// <summary>
    /// Records where CheckIfCanSendPicture last stopped: waiting for permissions, waiting for the
    /// ID, or starting the upload.
    /// </summary>
    SharePictureStatus _currentStatus;

    #region Share Pictures fields

    //fields for sharing picture
    byte[] _pictureData;
    string _pictureName;
    string _pictureTitle;
    string _pictureLinkText;
    string _pictureDescription;
    Action<bool, string> _pictureSharingCallback;
    /// <summary>
    /// When false, login and the Graph callbacks stop after their own step instead of continuing
    /// toward the upload.
    /// </summary>
    bool _mustSendPictureAfterLoggedIn;

    #endregion


    public void Start()
    {

    }

    public void OnFacebookInitComplete()
    {
        Debug.Log("-- OnFacebookInitComplete, FB.IsInitialized: " + Facebook.Unity.FB.IsInitialized);

        if (Facebook.Unity.FB.IsInitialized) {

            // FB Init complete, signal an app active app event (optional)
            Facebook.Unity.FB.ActivateApp();
            Debug.Log("facebook init COMPLETE");

        } else {
            Debug.Log("facebook init FAILED");
        }
    }


    /// <summary>
    /// The SDK calls this when it shows or hides its overlay; timeScale 0 freezes time-scaled
    /// updates and 1 restores normal speed.
    /// </summary>
    public void OnHideUnity(bool isUnityShown)
    {
        if (!isUnityShown) {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        } else {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Logging-only Graph callback: prints every key and value of the result, plus the images entry
    /// when present. A result that is not a string-keyed dictionary makes the loop throw, and the
    /// catch logs it.
    /// </summary>
    void APICallBack(Facebook.Unity.IGraphResult result)
    {
        if (result.Error != null) {
            
            addDebugText("API call error:");
            addDebugText(result.Error);
            
        } else {

            try {
                Dictionary<string, object> node = ((result.ResultDictionary as Dictionary<string, object>));


                addDebugText(" ============= APICallBack data: " + node);

                foreach (KeyValuePair<string, object> kvp in node) {
                    addDebugText("key: " + kvp.Key + ", value: " + kvp.Value);
                }
                
                if (node.ContainsKey("images")) {
                    addDebugText( "images: " + node["images"]);
                }
            } catch(Exception ex) {
                addDebugText("error on api call, message: " + ex.Message + ", stackstrace: " + ex.StackTrace);
            }
        }
    }

    /// <summary>
    /// Loggin in the player with custom permissions. Player can still change the permissions 
    /// when logging in and it is not guaranteed that we'll get the requested permissions back.
    /// Some Facebook permissions are public and you can set them wathever you want. Permissions
    /// that are related to Facebook data require the user to approve it in the loggin prompt.
    /// http://developers.facebook.com/docs/authentication/permissions/
    /// </summary>
    public void LoginPlayer (bool mustSendPictureAfterLogin = true)
    {
        // Stored before the connection check because the retries and every later callback read
        // this field, not the parameter.
        _mustSendPictureAfterLoggedIn = mustSendPictureAfterLogin;
        if (!CheckConnection(_connectionCheckUrl)) {
            
            addDebugText("Pas de connexion au net !");
            Debug.LogError("Connexion requise pour se connecter à facebook");
            if (_mustSendPictureAfterLoggedIn)
            {
                // The counter is shared with the permission re-logins in CheckPermissionsCallBack.
                // Starting from 0, a dead connection gets 12 probes of up to 500 ms each, the
                // first plus 11 retries, run one after another on this frame before the failure is
                // reported.
                if (_loginRetryNb <= MAX_LOGIN_RETRY_NB)
                {
                    _loginRetryNb++;
                    LoginPlayer();     //retry loggin
                }
                else 
                {
                    SendSharePictureCallback(false, "Connexion internet requise pour se connecter à facebook");
                }
            }
            return;
        }

        // Not logged in: the SDK dialog requests publish permissions and answers in
        // LoginPlayerCallback. Already logged in: go straight to the permission and ID checks.
        if (!Facebook.Unity.FB.IsLoggedIn) {
            addDebugText("affichage boite de dialogue login");
            Facebook.Unity.FB.LogInWithPublishPermissions(_fbPublishPermissions, LoginPlayerCallback);
        } else {
            Debug.Log("Le joueur est déjà connecté à facebook !");
            addDebugText("Le joueur est déjà connecté à facebook !");
            if (_mustSendPictureAfterLoggedIn) {
                CheckIfCanSendPicture();
            }
        }
    }

    /// <summary>
    /// A result with no error that still leaves the SDK logged out counts as a cancellation. In the
    /// Unity editor the share flow reports a failure here instead of calling the Graph API.
    /// </summary>
    void LoginPlayerCallback(Facebook.Unity.ILoginResult result)
    {
        if (result.Error != null) {

            addDebugText("LoginPlayerCallback error:");
            addDebugText(result.Error);
            if (_mustSendPictureAfterLoggedIn) {
                SendSharePictureCallback(false, result.Error);
            }

        } else {
            addDebugText("Player login Ok");
            try {
                Debug.Log("Player login Ok");

                if (!Application.isEditor) {

                    addDebugText("FB.API()");

                    if(Facebook.Unity.FB.IsLoggedIn) {

                        if (_mustSendPictureAfterLoggedIn) {
                            CheckIfCanSendPicture();
                        }
                        
                    } else {
                        
                        addDebugText("User cancelled login");
                        if (_mustSendPictureAfterLoggedIn)
                        {
                            SendSharePictureCallback(false, "User cancelled login");
                        }
                    }
                } else {
                    addDebugText("connexion FBok, dans l'éditeur !");
                    if (_mustSendPictureAfterLoggedIn) {
                        SendSharePictureCallback(false, "On est dans l'éditeur, 'peut pas faire la suite");
                    }
                }
            } catch(Exception e1) {
                Debug.Log("Login error: " + e1.Message);
            }
        }
    }

    public void DebugSharePicture()
    {
        createScreenShot();
    }
    /// <summary>
    /// Public interface to share picture
    /// Uploads picture to FB server for better and clear sharing
    /// </summary>
    /// <param name="picture_data">raw data of png picture to upload</param>
    /// <param name="title">post caption</param>
    /// <param name="link_text">post link description</param>
    /// <param name="description">post description</param>
    public void SharePicture (byte[] picture_data, string title, string link_text, string description, Action<bool, string> callbackFunction)
    {
        _pictureData        = picture_data;
        _pictureTitle       = title;
        _pictureLinkText    = link_text;
        _pictureDescription = description;
        _pictureSharingCallback = callbackFunction;
        // Forced to true so the login chain always runs through to the upload, whatever an earlier
        // LoginPlayer(false) left here.
        _mustSendPictureAfterLoggedIn = true;

        // Clears both debug outputs so the log of this attempt starts empty.
        addDebugText(string.Empty, true);                          //UI

        // Resetting the shared counter gives each share attempt the full budget for both the
        // connection retries and the permission re-logins.
        _loginRetryNb = 0;
        this.LoginPlayer(true);
    }

    public void LogoutPlayer()
    {
        // Only when logged in: clears the cached ID, permission flag and retry count so the next
        // share fetches them again.
        if (Facebook.Unity.FB.IsLoggedIn) {

            _playerFacebookID = string.Empty;
            _allPlayerPermissionGranted = false;
            _loginRetryNb = 0;
            Facebook.Unity.FB.LogOut();

        }
    }
    
    /// <summary>
    /// Retreive Player unique ID ( GR12--4562--4AF56S464 )
    /// ID is almsot the same for all player, only guaranteed unique for caller
    /// Loggin with two others different accounts will give you two different ID (one for each account)
    /// </summary>
    void GetPlayerId()
    {
        // Asks only for the id field; GetPlayerIdAPICallBack receives the answer and passes
        // control back to CheckIfCanSendPicture.
        Facebook.Unity.FB.API("/me?fields=id", Facebook.Unity.HttpMethod.GET, GetPlayerIdAPICallBack);
    }

    /// <summary>
    /// The id is kept as text via Convert.ToString. A Graph error, a missing id key or an exception
    /// each end the share with the same failure message.
    /// </summary>
    void GetPlayerIdAPICallBack(Facebook.Unity.IGraphResult result)
    {
        if (result.Error != null) {

            addDebugText("API call error:");
            addDebugText(result.Error);
            if (_mustSendPictureAfterLoggedIn) {
                SendSharePictureCallback(false, "Failed to retrieve player facebook ID");
            }

        } else {

            try {
                Dictionary<string, object> node = ((result.ResultDictionary as Dictionary<string, object>));

                if (node.ContainsKey("id")) {
                    _playerFacebookID = System.Convert.ToString(node["id"]);
                    addDebugText( "_playerFacebookID: " + _playerFacebookID);
                    if (_mustSendPictureAfterLoggedIn)
                    {
                        CheckIfCanSendPicture();
                    }
                    
                }
                else if (_mustSendPictureAfterLoggedIn) {
                    SendSharePictureCallback(false, "Failed to retrieve player facebook ID");
                }
            } catch(Exception ex) {
                addDebugText("error on GetPlayerId, message: " + ex.Message + ", stackstrace: " + ex.StackTrace);
                if (_mustSendPictureAfterLoggedIn) {
                    SendSharePictureCallback(false, "Failed to retrieve player facebook ID");
                }
            }
        }
    }
    
    /// <summary>
    /// Checks the player permissions.
    /// </summary>
    void CheckPlayerPermissions ()
    {
        Facebook.Unity.FB.API("/me/permissions", Facebook.Unity.HttpMethod.GET, CheckPermissionsCallBack);
    }

    void CheckIfCanSendPicture ()
    {
        // Checks run in a fixed order, permissions first and then the ID. Each missing piece
        // starts its Graph request and returns, and that request's callback calls this method
        // again. With both missing, the method runs three times before the upload starts: once for
        // each missing piece and once more to start the upload.
        if (!_allPlayerPermissionGranted)
        {
            _currentStatus = FacebookManager.SharePictureStatus.MISSING_PERMISSION;
            CheckPlayerPermissions();
            return;
        }
        // An ID of two characters or fewer is treated as not yet fetched.
        if (_playerFacebookID == string.Empty || _playerFacebookID.Length <= 2)
        {
            _currentStatus = FacebookManager.SharePictureStatus.MISSING_FACEBOOK_PLAYER_ID;
            GetPlayerId();
            return;
        }

        _currentStatus = FacebookManager.SharePictureStatus.ALL_CLEAR;
        // Uploads the values stored by SharePicture. The coroutine belongs to this MonoBehaviour,
        // so deactivating its GameObject or destroying it stops the upload.
        StartCoroutine(cSharePicture(_pictureData, _pictureTitle, _pictureLinkText, _pictureDescription));
    }

    int _loginRetryNb;
    /// <summary>
    /// Shared ceiling for the connection retries in LoginPlayer and the permission re-logins below;
    /// a count above 10 ends the attempt.
    /// </summary>
    const int MAX_LOGIN_RETRY_NB = 10;

    /// <summary>
    /// Reads the data array of /me/permissions, where each entry has a permission name and a
    /// status. Any permission from _fbPublishPermissions whose status is anything other than
    /// granted marks the check as failed.
    /// </summary>
    void CheckPermissionsCallBack(Facebook.Unity.IGraphResult result)
    {
        try
        {
            Dictionary<string, object> node = null;
            Dictionary<string, object> dataObject = null;
            if (!Application.isEditor ) {    //do not have the login dialog box if we are deploying for mobile

                bool missingPermission = false;
                node = ( result.ResultDictionary as Dictionary<string, object> );
                if (node.ContainsKey("data")) {

                    List<object> data = ( node["data"] as List<object> );
                    for (int i = 0; i < data.Count; i++) {

                        dataObject = data[i] as Dictionary<string, object>;

                        foreach(string currentPermission in _fbPublishPermissions) {
                            if (System.Convert.ToString( dataObject["permission"] ) == currentPermission && System.Convert.ToString(dataObject["status"]) != "granted") {
                                missingPermission = true;
                            }
                        }
                    }
                }
                
                if (missingPermission) {
                    // A failed check opens the login dialog again, which loops through
                    // LoginPlayerCallback and back here until the shared counter passes
                    // MAX_LOGIN_RETRY_NB.
                    _loginRetryNb++;
                    _allPlayerPermissionGranted = false;
                    if (_loginRetryNb <= MAX_LOGIN_RETRY_NB) {
                        Facebook.Unity.FB.LogInWithPublishPermissions(_fbPublishPermissions, LoginPlayerCallback);
                    } else if (_mustSendPictureAfterLoggedIn)
                    {
                        SendSharePictureCallback(false, "Not enough permission given, retry connection nb reached");
                    }

                    addDebugText("missing permissions");
                } else {
                    // Kept in a static field, so later shares in the session skip this Graph call
                    // until LogoutPlayer clears it.
                    _allPlayerPermissionGranted = true;
                    addDebugText("_allPlayerPermissionGranted: " + _allPlayerPermissionGranted);
                    if (_mustSendPictureAfterLoggedIn)
                    {
                        CheckIfCanSendPicture();
                    }
                }
            } else {
                Debug.Log("THIS IS EDITOR");
                SendSharePictureCallback(false, "Check permisssions in editor");
            }
        }catch(Exception ex) {
            Debug.Log("error on api call, message: " + ex.Message + ", stackstrace: " + ex.StackTrace);
            if (_mustSendPictureAfterLoggedIn) {
                SendSharePictureCallback(false, "Failed to check player permissions");
            }
        }
    }
   
    /// <summary>
    /// The uGUI Text gets a newline before each entry, the NGUI label gets a comma and a space;
    /// reset empties both first. With neither output assigned, nothing happens.
    /// </summary>
    void addDebugText(string theText, bool reset = false) {
        if (debugText != null) {
            if (reset) debugText.text = string.Empty;                       
            debugText.text += "\n" + theText;
        }
        if (nguiDebugText != null) {
            if (reset) nguiDebugText.text = string.Empty;
            nguiDebugText.text += ", " + theText;
        }
    }
    #region Share Picture Methods

    #region Utilities
    
    /// <summary>
    /// Checks the internet connection to a given url
    /// Called before loggin player in facebook, if no connection, picture or score won't be shared on FB
    /// </summary>
    bool CheckConnection(string URL)
    {
        // Any exception yields false, including a timeout past 500 ms or a WebException raised for
        // an error status; only a 200 reply yields true. GetResponse blocks the calling thread
        // until the request completes.
        try
        {
            HttpWebRequest testReq = (HttpWebRequest) HttpWebRequest.Create(URL);
            testReq.Timeout = 500;    
            testReq.Credentials = CredentialCache.DefaultNetworkCredentials;
            using (HttpWebResponse resp = (HttpWebResponse) testReq.GetResponse())
                return (resp.StatusCode == HttpStatusCode.OK);
        }
        catch
        {
            return false;
        }
    }

    #endregion

    #region share picture to facebook (score)

    /// <summary>
    /// Takes a screenshot of the current game and share it to facebook
    /// </summary>
    void createScreenShot()
    {
        addDebugText("posting screenshot...");
        StartCoroutine(cCreateScreenshot());
    }

    /// <summary>
    /// Read all pixels from the game window and upload them to the server
    /// </summary>
    IEnumerator cCreateScreenshot()
    {
        // Pixels are read only after WaitForEndOfFrame, once the frame has been fully rendered;
        // reading earlier would capture an unfinished frame.
        Texture2D snap = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        yield return new WaitForEndOfFrame();
        snap.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        snap.Apply();
        
        byte[] screenshot = snap.EncodeToPNG();
        // Destroyed right after encoding because Unity textures are not freed by the garbage
        // collector alone.
        Destroy(snap);

        // Sends the capture through the public SharePicture entry with fixed texts and a callback
        // that only logs the result.
        SharePicture(screenshot, "titre du post", "lien du post", "description du post", TestFonctionCallback);
    }

    IEnumerator cSharePicture(byte[] picture_data, string title, string link_text, string description)
    {
        WWWForm wwwForm = new WWWForm();     
        // Whole seconds since the Unix epoch, cast to int.
        int unixTimestamp = (int)(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds;

        // Example: player ID 42 at 1000 seconds gives 42_1000.png. The same name is passed to
        // SharePictureToFacebook to build the link to the uploaded file.
        string screenshot_name = _playerFacebookID + "_" + unixTimestamp + ".png";
        // The form field name and the file name are what the server script receives.
        wwwForm.AddBinaryData("the_file", picture_data, screenshot_name, "image/png");
        WWW www = new WWW(_serverUrl, wwwForm);
        yield return www;

        // Only an empty or null error counts as success; the WWW object is disposed after either
        // branch.
        if (!string.IsNullOrEmpty(www.error)) {
            
            Debug.Log("Screenshot::SendScreenshot () : error during upload : " + www.error);
            SendSharePictureCallback(false, "Screenshot::SendScreenshot () : error during upload : " + www.error);

        } else {
            SharePictureToFacebook(screenshot_name, title, link_text, description);
        }
        www.Dispose();
    }

    void SharePictureToFacebook(string fileName, string title, string link_text, string description)
    {
        // The post links to the uploaded file by appending its name to this screenshots folder on
        // the game server.
        string pictureServerPath = "http://game-server.example/screenshots/";

        string fileURL = pictureServerPath + fileName;

        // The SDK reports the outcome of the share dialog to PostScreenshotCallback.
        Facebook.Unity.FB.FeedShare(string.Empty, null, title, link_text, description, new Uri(fileURL), string.Empty, PostScreenshotCallback);
    }
    
    #region Final callback
    /// <summary>
    /// Last step of the chain: an SDK error fails the share, and any other result reports success
    /// with the raw SDK response appended.
    /// </summary>
    void PostScreenshotCallback(Facebook.Unity.IShareResult result)
    {
        addDebugText("PostScreenshotCallback");
        if (result.Error != null)
        {
            SendSharePictureCallback(false, result.Error);
        } else 
        {
            SendSharePictureCallback(true, "Post share successful, " + result.RawResult);
        }
    }

    void SendSharePictureCallback(bool success, string errorMessage)
    {
        // With no delegate set, as after a bare LoginPlayer call, the result is dropped along with
        // its debug line.
        if (_pictureSharingCallback != null)
        {
            addDebugText("callback final, success: " + success + ", msg: " + errorMessage);
            _pictureSharingCallback(success, errorMessage);
        }
    }
    #endregion

    /// <summary>
    /// Result callback used by the screenshot path; it only logs the outcome.
    /// </summary>
    void TestFonctionCallback(bool result, string message)
    {
        addDebugText("TestFonctionCallback, result: " + result + ", message: " + message);
    }

    /// <summary>
    /// Logs every key of a Graph photo result and parses its id as a 64-bit number; a non-numeric
    /// id throws inside the try and is only logged.
    /// </summary>
    void UploadPictureCallBack(Facebook.Unity.IGraphResult result)
    {
        if (result.Error != null) {
            
            addDebugText("Upload picture error:");
            addDebugText(result.Error);
            
        } else {
            
            try {
                Dictionary<string, object> node = ((result.ResultDictionary as Dictionary<string, object>));
                
                long photo_id = -1;
                
                foreach (KeyValuePair<string, object> kvp in node) {
                    
                    addDebugText("key: " + kvp.Key + ", value: " + kvp.Value);
                }
                
                if (node.ContainsKey("id")) {
                    
                    photo_id = System.Convert.ToInt64(node["id"]);
                    addDebugText( "photo_id: "  + photo_id + "?fields=source");
                    addDebugText("Upload picture successsssssss");
                }
            } catch(Exception ex) {
                
                addDebugText("error on api call, message: " + ex.Message + ", stackstrace: " + ex.StackTrace);
            }
        }
    }

    /// <summary>
    /// Takes the source URL of the first entry in images and posts a feed share linked to it with
    /// fixed texts, reporting to PostScreenshotCallback. An empty images list throws and is only
    /// logged.
    /// </summary>
    void GetPhotoUrlCallback(Facebook.Unity.IGraphResult result)
    {
        if (result.Error != null) {
            
            addDebugText("API call error:");
            addDebugText(result.Error);
            
        } else {
            
            try {
                Dictionary<string, object> node = ((result.ResultDictionary as Dictionary<string, object>));
                
                addDebugText(" ============= GetPhotoUrlCallback data: " + result.RawResult);
                foreach (KeyValuePair<string, object> kvp in node) {
                    addDebugText("key: " + kvp.Key + ", value: " + kvp.Value);
                }
                string url = string.Empty;
                if (node.ContainsKey("images")) {
                    addDebugText( "images: " + node["images"]);
                    
                    List<object> images = ( node["images"] as List<object>);
                    url = (string)(images[0] as Dictionary<string, object>)["source"];
                    addDebugText("url: " + url);
                    
                    Facebook.Unity.FB.FeedShare(string.Empty, null, "Check out this stuff !", "this links is awesome !", "what a lovely description ^^", new Uri(url), string.Empty, PostScreenshotCallback);
                }
            } catch(Exception ex) {
                addDebugText( "error on api call, message: " + ex.Message + ", stackstrace: " + ex.StackTrace);
            }
        }
    }

    #endregion

    #endregion

}
