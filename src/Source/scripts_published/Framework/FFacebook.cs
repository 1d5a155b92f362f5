/*
 * Wraps the Android Facebook plugin for login, publish permission, posting and reading scores,
 * friend profile pictures and feed dialogs, all through static state. Init must run first, because
 * it stores the app ID used by every score request and subscribes the handlers that drive the
 * rest. The usual flow is Login, then SessionOpened, which asks for publish permission and calls
 * RefreshLocalPlayerInfo. That fills mUser and passes the scores result to ProcessScores, which
 * rebuilds the friend list and calls ScoresUpdated to fetch pictures and refresh the HUD. Publish
 * work that needs permission waits in the pending fields until a reauthorization, login or dialog
 * event runs or drops it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One entry of the score list; ProfileImage stays null until ScoresUpdated's download for this
/// entry succeeds.
/// </summary>
public class FFacebookFriend {
    public FFacebookFriend() {
    }
    
    public FFacebookFriend(string name, string id, int score) {
        Name = name;
        ID = id;
        Score = score;
    }
    
    public string Name {
        get;
        set;
    }
    public string ID {
        get;
        set;
    }
    public int Score {
        get;
        set;
    }
    public Texture2D ProfileImage {
        get;
        set;
    }
}

public class FFacebook {
    /// <summary>
    /// Base picture size. ScoresUpdated doubles it to 128x128 in HD2 mode and halves it to 32x32 in
    /// SD mode.
    /// </summary>
    public const int cProfileImageWidth = 64;
    public const int cProfileImageHeight = 64;
    public const int cMaxInMemoryImages = 50;
    /// <summary>
    /// 24 * 60 * 60 = 86400 seconds, passed to the download manager as the cache lifetime for
    /// profile pictures.
    /// </summary>
    public const float cProfileImageCacheTTL = 24 * 60 * 60;  // ttl is 1 day
    
    // private
    protected static string mAppID;
	/// <summary>
	/// Publish pair: set by PerformPublishActionWhenReady while permission is missing.
	/// ReauthorizationSucceeded runs the first, while ReauthorizationFailed and LoginFailed run the
	/// second; each handler clears both, so a pending callback fires at most once.
	/// </summary>
	protected static System.Action mPendingPublishAction;
	protected static System.Action mPendingPublishFailedAction;
    /// <summary>
    /// Dialog pair: set just before showDialog and resolved by DialogCompleted or DialogFailed,
    /// which each run one action and clear both.
    /// </summary>
    protected static System.Action mPendingDialogAction;
    protected static System.Action mPendingDialogFailedAction;
    /// <summary>
    /// Cleared and refilled by ProcessScores unless selfOnly is set, so entries are new objects
    /// after every fetch.
    /// </summary>
    protected static List<FFacebookFriend> mFriendScores = new List<FFacebookFriend>();
    protected static FFacebookFriend mUser = new FFacebookFriend();
    /// <summary>
    /// Becomes true only when ProcessScores finds an entry whose user id equals mUser.ID;
    /// PostHighScore resets it before each check.
    /// </summary>
    protected static bool mUserScoreIsValid = false;
	/// <summary>
	/// Blocks overlapping Login calls; it is cleared by SessionOpened or LoginFailed.
	/// </summary>
	protected static bool mLoggingIn = false;

    /// <summary>
    /// Returns the live list itself, so callers see it emptied and refilled on each score fetch.
    /// </summary>
    public static List<FFacebookFriend> FriendScores {
        get { return(mFriendScores); }
    }

    public static FFacebookFriend User {
        get { return(mUser); }
    }
    
    public static bool ScoreIsValid {
		get { return(mUserScoreIsValid); }
    }
	
	public static bool LoggingIn {
		get { return(mLoggingIn); }
	}


    //----------
    // PUBLIC FUNCTIONS
    //----------
    [System.Diagnostics.Conditional("DEBUG_FACEBOOK")]
    public static void Log(string str) {
        // Because of the Conditional attribute, calls to Log, including evaluation of their
        // arguments, are removed unless DEBUG_FACEBOOK is defined.
        FApp.Log("FACEBOOK: " + str);
    }
    
    /// <summary>
    /// Must precede other calls: mAppID builds the scores path and filters score entries by
    /// application id.
    /// </summary>
    public static void Init(string appID) {
        mAppID = appID;
        
        FacebookAndroid.init();
        
        FacebookManager.sessionOpenedEvent += SessionOpened;
        FacebookManager.loginFailedEvent += LoginFailed;
        FacebookManager.dialogCompletedWithUrlEvent += DialogCompleted;
        FacebookManager.dialogFailedEvent += DialogFailed;
        FacebookManager.graphRequestCompletedEvent += GraphRequestCompleted;
        FacebookManager.graphRequestFailedEvent += GraphRequestFailed;
        FacebookManager.facebookComposerCompletedEvent += ComposerCompleted;

        FacebookManager.reauthorizationSucceededEvent += ReauthorizationSucceeded;
        FacebookManager.reauthorizationFailedEvent += ReauthorizationFailed;
    }
	
	
	/// <summary>
	/// Only the email read permission is asked for here; publish permission is requested later by
	/// EnsurePublishPermissions. A background login skips the wait panel.
	/// </summary>
	public static void Login(bool inBackground = false) {
		if(mLoggingIn) {
			return;
		}
		
		mLoggingIn = true;
		
		string[] readPermissions = { "email" };
		if(inBackground == false) {
			ShowWaitPanel();
		}
		FacebookAndroid.loginWithReadPermissions(readPermissions);
	}
	
	public static void ShowWaitPanel() {
		FApp.HUD.TurnOnWaitPanel("Connecting with Facebook...", null, "Failed!");
	}


    /// <summary>
    /// Coroutine that waits waitTime seconds, then runs onComplete if it is not null; it does
    /// nothing unless started with StartCoroutine.
    /// </summary>
    public static System.Collections.IEnumerator HackyTestWait(float waitTime, System.Action onComplete) {
        yield return new WaitForSeconds(waitTime);
        if(onComplete != null) {
            onComplete();
        }
    }
	
	
	/// <summary>
	/// Only the menu button is refreshed; the cached user and score list are left as they are.
	/// </summary>
	public static void Logout() {
		FacebookAndroid.logout();
		
		FApp.HUD.MainMenu.UpdateFacebookButton();
	}
	
	public static void SessionOpened() {
		// Cleared before the validity check so a later Login can proceed even when the session did
		// not open.
		mLoggingIn = false;
		
		if(FacebookAndroid.isSessionValid() == false) {
			FApp.HUD.ShowWaitPanelResult(false);
			return;
		}
		
		// When permission is missing, EnsurePublishPermissions has just started reauthorization,
		// and any pending publish action waits for the ReauthorizationSucceeded event instead.
		if(EnsurePublishPermissions()) {
			ReauthorizationSucceeded();  // publish already granted: run the pending publish action
		}
		// Runs whether or not publish permission is present yet.
		RefreshLocalPlayerInfo();
		
		if(FApp.HUD != null && FApp.HUD.MainMenu != null) {
			FApp.HUD.MainMenu.UpdateFacebookButton();
		}
	}
    
    public static void RefreshLocalPlayerInfo() {
        // Two independent requests. The scores request does not wait for this one, so if it
        // finishes first, mUser.ID still holds its earlier value and the user's entry is matched
        // against that.
        Facebook.instance.graphRequest("me", Prime31.HTTPVerb.GET, (error, obj) => {
            if(error != null || obj == null) {
                return;
            }
            Prime31.Utils.logObject (obj);
            Hashtable table = obj as Hashtable;
            if(table == null) {
                return;
            }

            mUser.ID = table["id"].ToString();
            mUser.Name = table["name"].ToString();
        });
        
		// The scores result goes to ProcessScores with selfOnly false, so the friend list is
		// rebuilt.
		Facebook.instance.graphRequest(mAppID + "/scores", Prime31.HTTPVerb.GET, (error, obj) => {
            ProcessScores(error, obj, false);
        });
    }
    
    /// <summary>
    /// Posts only when the score beats the stored one. For example, with 120 stored, 100 returns
    /// early and 150 is posted. If the user's entry is not found, the score is posted anyway.
    /// </summary>
    public static void PostHighScore(int score) {
        if(FacebookAndroid.isSessionValid() == false) {
            return;
        }
        
        Facebook.instance.graphRequest(mAppID + "/scores", Prime31.HTTPVerb.GET, (error, obj) => {
            if(error != null) {
                return;
            }
            // Reset so a value from an earlier fetch cannot block the post when this result lacks
            // the user's entry.
            mUserScoreIsValid = false;
            // Null is passed as the error because the error was already checked above.
            ProcessScores(null, obj, false);
            if(mUserScoreIsValid) {
                if(score <= mUser.Score) {
                    return;
                }
            }
            PostScore(score);
        });
    }
    
    public static void PostScore(int score) {
        // The result is not checked: the POST is sent even while a permission request is still
        // pending.
        EnsurePublishPermissions();
        var parameters = new Dictionary<string, object>();
        parameters["score"] = score.ToString();
        Facebook.instance.graphRequest("me/scores", Prime31.HTTPVerb.POST, parameters, (error, result) => {
            if(error != null) {
                return;
            }
            // A successful post re-fetches the user and scores so the list and mUser.Score reflect
            // the new value.
            RefreshLocalPlayerInfo();
        });
    }
    
    /// <summary>
    /// Expects a dictionary whose "data" list holds entries with application.id, user.name, user.id
    /// and score. Entries for other apps or with missing fields are skipped. An error returns
    /// before anything is cleared. A malformed result instead returns after the clear, leaving the
    /// list empty and skipping ScoresUpdated.
    /// </summary>
    public static void ProcessScores(string error, object result, bool selfOnly = false) {
        if(error != null) {
            return;
        }
        
        Prime31.Utils.logObject(result);

        // With selfOnly set, only mUser.Score and the valid flag can change.
        if(!selfOnly) {
            mFriendScores.Clear();
        }

        IDictionary dict = result as IDictionary;
        if(dict == null) {
            return;
        }
        
        IList data = dict["data"] as IList;
        if(data == null) {
            return;
        }
        
        foreach(object obj in data) {
            IDictionary entry = obj as IDictionary;
            if(entry == null) {
                continue;
            }
            IDictionary application = entry["application"] as IDictionary;
            if(application == null) {
                continue;
            }
            string id = application["id"] as string;
            if(id != mAppID) {
                continue;
            }
            IDictionary user = entry["user"] as IDictionary;
            if(user == null) {
                continue;
            }
            string friendName = user["name"] as string;
            string friendID = user["id"] as string;
            if((friendName == null) || (friendID == null)) {
                continue;
            }
            
            // Numeric types are cast toward zero, so 123.9 gives 123. A string is parsed with
            // FParse.TryInt and stays 0 if that fails. Any other type also leaves 0.
            int friendScore = 0;
            object scoreObj = entry["score"];
            if(scoreObj != null) {
                if(scoreObj.GetType() == typeof(double)) {
                    friendScore = (int)(double)scoreObj;
                } else if(scoreObj.GetType() == typeof(int)) {
                    friendScore = (int)scoreObj;
                } else if(scoreObj.GetType() == typeof(float)) {
                    friendScore = (int)(float)scoreObj;
                } else if(scoreObj.GetType() == typeof(string)) {
                    int tempScore;
                    if(FParse.TryInt(scoreObj as string, out tempScore)) {
                        friendScore = tempScore;
                    }
                }
            } else {
                Log("score is null");
            }

            // The player's own entry is still added to the list below, so the player appears among
            // the friends.
            if(!string.IsNullOrEmpty(friendID) && friendID == mUser.ID) {
                mUser.Score = friendScore;
                mUserScoreIsValid = true;
            }

            if(!selfOnly) {
                mFriendScores.Add(new FFacebookFriend(friendName, friendID, friendScore));
            }
        }
        
		// Runs after every parsed result, including an empty data list.
		ScoresUpdated();
    }
	
	/// <summary>
	/// Starts a picture download for each entry without one, then notifies the HUD at once, before
	/// any picture arrives. Because ProcessScores creates new entries on each fetch, pictures are
	/// requested again after every refresh and rely on the download cache.
	/// </summary>
	protected static void ScoresUpdated() {
		for(int i=0;i<mFriendScores.Count;i++) {
			FFacebookFriend friend = mFriendScores[i];
			if(friend.ProfileImage != null) {
				continue;
			}
			
			int width = cProfileImageWidth;
			int height = cProfileImageHeight;
			if(FApp.ResolutionMode == FApp.ResolutionModes.HD2) {
				width *= 2;
				height *= 2;
			} else if(FApp.ResolutionMode == FApp.ResolutionModes.SD) {
				width /= 2;
				height /= 2;
			}
			string url = string.Format("http://graph.facebook.com/{0}/picture?width={1}&height={2}", friend.ID, width, height);
			// The URL uses the resolution-scaled size and is cached for cProfileImageCacheTTL
			// seconds.
			FDownloadEntry downloadEntry = FDownloadManager.DownloadURL(url, true, true, cProfileImageCacheTTL);
			// friend is declared inside the loop body, so each handler captures its own entry.
			downloadEntry.Succeeded += (FDownloadEntry entry) => {
				friend.ProfileImage = downloadEntry.MakeTexture2D();
			};
		}
		
		if(FApp.HUD != null) {
			FApp.HUD.ScoresUpdated();
		}
	}
    	
    /// <summary>
    /// Runs the action at once when permission is present. Otherwise it stores the action and
    /// failedAction, replacing any pending pair, until a permission or login event resolves them.
    /// With no valid session, Login starts, and SessionOpened later calls EnsurePublishPermissions
    /// again.
    /// </summary>
    public static void PerformPublishActionWhenReady(System.Action action, System.Action failedAction = null) {
        bool hasPublishPermissions = EnsurePublishPermissions();
        if (hasPublishPermissions) {
            if(action != null) {
                action();
            }
        } else {
            mPendingPublishAction = action;
            mPendingPublishFailedAction = failedAction;
        }
    }
    
    /// <summary>
    /// Returns true only for a valid session that already holds publish_actions. Otherwise it
    /// starts a login or reauthorization and returns false; the outcome arrives through the event
    /// handlers.
    /// </summary>
    public static bool EnsurePublishPermissions() {
		if(FApp.HUD != null && FApp.HUD.MainMenu != null) {
			FApp.HUD.MainMenu.UpdateFacebookButton();
		}

        if(FacebookAndroid.isSessionValid() == false) {
            Login();
            return(false);
        }
        
        if(FacebookAndroid.getSessionPermissions().Contains("publish_actions")) {
			// Closes any wait panel as a success when the permission is already granted.
			FApp.HUD.ShowWaitPanelResult(true);
            return(true);
        }
		
		ShowWaitPanel();

        string[] publishPermissions = { "publish_actions" };
        // Publish permission is asked for with the Friends default audience.
        FacebookAndroid.reauthorizeWithPublishPermissions(publishPermissions, FacebookSessionDefaultAudience.Friends);
        
        return(false);
    }
    
    public static bool IsLoggedIn() {
        return(FacebookAndroid.isSessionValid());
    }
    

	/// <summary>
	/// Drops the pending publish action after running its failure callback. The dialog pair is left
	/// untouched.
	/// </summary>
	public static void LoginFailed(string error) {
		FApp.HUD.ShowWaitPanelResult(false);
		
        mLoggingIn = false;
		
		if(mPendingPublishFailedAction != null) {
			mPendingPublishFailedAction();
			mPendingPublishFailedAction = null;
		}
		mPendingPublishAction = null;
		
		if(FApp.HUD != null && FApp.HUD.MainMenu != null) {
			FApp.HUD.MainMenu.UpdateFacebookButton();
		}
	}
	
	public static void DialogFailed(string error) {
		if(mPendingDialogFailedAction != null) {
			mPendingDialogFailedAction();
			mPendingDialogFailedAction = null;
		}
		mPendingDialogAction = null;
	}
	
	public static void DialogCompleted(string url) {
		if(mPendingDialogAction != null) {
			mPendingDialogAction();
			mPendingDialogAction = null;
		}
		mPendingDialogFailedAction = null;
	}

	/// <summary>
	/// Also called directly by SessionOpened when permission is already granted, which is how an
	/// action queued before login finally runs.
	/// </summary>
	public static void ReauthorizationSucceeded() {
		FApp.HUD.ShowWaitPanelResult(true);
		
		if(mPendingPublishAction != null) {
			mPendingPublishAction();
			mPendingPublishAction = null;
		}
		mPendingPublishFailedAction = null;
	}
	
	public static void ReauthorizationFailed(string error) {
		FApp.HUD.ShowWaitPanelResult(false);
		
		if(mPendingPublishFailedAction != null) {
			mPendingPublishFailedAction();
			mPendingPublishFailedAction = null;
		}
		mPendingPublishAction = null;
	}

    /// <summary>
    /// Log-only handlers; the graph requests above use per-call callbacks instead.
    /// </summary>
    public static void GraphRequestCompleted(object obj) {
        Log("graphRequestCompletedEvent");
    }
    
    public static void GraphRequestFailed(string error) {
        Log("graphRequestFailedEvent: " + error);
    }
    
    public static void ComposerCompleted(bool result) {
        Log("facebookComposerCompletedEvent: " + result);
    }

    /// <summary>
    /// The worker runs on FPluginRelay.Instance. It always asks for 64x64 regardless of resolution
    /// mode, and on a download error the handler is never called.
    /// </summary>
    public static void FetchImageForID(string id, System.Action<Texture2D> completionHandler) {
        FPluginRelay.Instance.StartCoroutine(FetchImageWorker(id, completionHandler));
    }

    public static System.Collections.IEnumerator FetchImageWorker(string id, System.Action<Texture2D> completionHandler) {
        // Without a handler nothing is downloaded.
        if(completionHandler == null) {
            yield break;
        }
        
        string url = string.Format("http://graph.facebook.com/{0}/picture?width=64&height=64", id);
        WWW www = new WWW(url);
        yield return(www);
        if(www.error != null) {
            www.Dispose();
            yield break;
        }
        
        // The texture is read before Dispose, and the request is disposed on both the error and
        // success paths.
        Texture2D texture = www.texture;
        www.Dispose();
        completionHandler(texture);        
    }

    public static void ShowPostDialog(string link, string name, string caption, string description, string pictureURL, System.Action successAction, System.Action failedAction) {
        // Ignores a new request while an earlier one is pending. Only non-null callbacks are
        // compared, so callers that pass no callbacks are never blocked.
        if(((successAction != null) && (mPendingDialogAction != null)) ||
            ((failedAction != null) && (mPendingPublishFailedAction != null))) {
            return;
        }
        // failedAction serves both for a refused permission and, below, for a failed dialog.
        PerformPublishActionWhenReady(() => {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // Only non-null fields are sent to the feed dialog.
            if(link != null) {
                parameters["link"] = link;
            }
            if(name != null) {
                parameters["name"] = name;
            }
            if(caption != null) {
                parameters["caption"] = caption;
            }
            if(description != null) {
                parameters["description"] = description;
            }
            if(pictureURL != null) {
                parameters["picture"] = pictureURL;
            }
            
            // The dialog callbacks are set inside the deferred action, right before showDialog, so
            // they pair with this dialog and not an earlier one.
            mPendingDialogAction = successAction;
            mPendingDialogFailedAction = failedAction;
            FacebookAndroid.showDialog("feed", parameters);
        }, failedAction);
    }
}
