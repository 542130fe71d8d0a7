/*
 * Wraps the Facebook SDK for the game's login, profile fetch, canvas payment, feed post and
 * friend-invite flows. Login goes from SDK init to either the login dialog or, once the user is
 * logged in, DataManager's login hash step. GetFacebookInfo reads the user's profile JSON, builds
 * a login command from it and sends it through ConnectionManager. Feed posts and invites hide the
 * lobby before the SDK dialog opens, and their callbacks show it again whatever the result.
 */
using Facebook;
using Facebook.MiniJSON;
using JsonFx.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FacebookUtils
{
	/// <summary>
	/// Both branches end in OnInitComplete, so the logged-in check runs whether or not the SDK was
	/// already set up.
	/// </summary>
	public static void CallFBInit()
	{
		if (!FB.IsInitialized)
		{
          	Log.p("FB.Init called");
			FB.Init(OnInitComplete, OnHideUnity);
		}
		else
		{
          	Log.p("fb already initilized");
			OnInitComplete();
		}
	}

	private static void OnInitComplete()
	{
      	Log.p("FB.Init completed: Is user logged in? "  + FB.IsLoggedIn);
        // A logged-in user goes straight to the login hash step, and anyone else is sent to the
        // welcome view to log in.
        if (FB.IsLoggedIn)
        {
      		DataManager.instance.getLoginHash();
        }
      	else
        {
          DisplayManager.instance.ShowWelcomeView();
        }
	}
	
	public static void LoginFacebook()
	{
		// Does nothing until the SDK is initialised, and an already logged-in user skips the login
		// dialog.
		if (FB.IsInitialized)
		{
			if(!FB.IsLoggedIn)
	     	{
              FB.Login("publish_actions,user_friends", LoginCallback);
	      	}
			else
			{
				DataManager.instance.getLoginHash();
			}
		}
	}

	private static void OnHideUnity(bool isGameShown)
	{

	}
	
	public static void LogOut()
	{
    		FB.Logout();
          	ConnectionManager.instance.reloadClicked(ButtonType.OK);
	}
	
	#region Login Callback
	/// <summary>
	/// Error and cancel both re-enable the welcome view's buttons, if that view exists, so the
	/// player can try again. Unlike the other callbacks, any non-null Error counts here, even an
	/// empty string.
	/// </summary>
	private static void LoginCallback(FBResult result)
	{
	  if (result.Error != null)
	  {
		Log.p("Error Response:\n" + result.Error);
        if (DisplayManager.instance.welcomeView != null)
        {
            DisplayManager.instance.welcomeView.EnableButtons();
        }
	  }
      else if (!FB.IsLoggedIn)
	  {
          Log.p("Login cancelled by Player");
          if (DisplayManager.instance.welcomeView != null)
          {
              DisplayManager.instance.welcomeView.EnableButtons();
          }
	  }
	  else
	  {
		Log.p("Login was successful!");
		DataManager.instance.getLoginHash();
        
	  }
	}
	#endregion
	
	#region Fetch User Data
	public static void GetFacebookInfo()
	{
      	string query = "/me?fields=id,name,first_name,last_name,email,gender,locale,friends.limit(200)";
		FB.API(query, HttpMethod.GET, Callback);
	}     
		
	private static void Callback(FBResult result)
	{
        if (!string.IsNullOrEmpty(result.Error))
        {
            Log.p("Error Response:\n" + result.Error);
        }
        else
        {
			Log.p("Success Response:" + result.Text);
			
			// first_name, last_name, name and id are read with the indexer, so a response lacking
			// any of them throws KeyNotFoundException. friends, gender and locale are optional and
			// get defaults.
			Dictionary<string, object> dict = new JsonReader(result.Text).Deserialize<Dictionary<string, object>>();
			
			FacebookData facebookData = new FacebookData();
			
			if (dict.ContainsKey("friends"))
			{
				var fb_friends = dict["friends"] as Dictionary<string, object>;
				// Friends come nested as friends.data, an array of friend objects capped at 200 by
				// the query's limit.
				facebookData.installedFriends =  fb_friends["data"] as object[];
			}
			else
			{
				facebookData.installedFriends = new object[0];
			}
			
			facebookData.notInstalledFriends = new object[0];
			facebookData.firstName = dict["first_name"] as string;
			facebookData.lastName = dict["last_name"] as string;

			if (dict.ContainsKey("gender"))
			{
				facebookData.sex = dict["gender"] as string;
			}
          	else
            {
              	facebookData.sex = string.Empty;
            }

			facebookData.birthDate = string.Empty;

			if (dict.ContainsKey("locale"))
			{
				facebookData.locale = dict["locale"] as string;
			}
			else
			{
				facebookData.locale = "en_US";
			}
			
			facebookData.email = string.Empty;
			
          	LoginCmdOut loginCmd = new LoginCmdOut( dict["name"].ToString(), dict["id"].ToString(), DataManager.instance.secret, string.Empty, SystemInfo.deviceUniqueIdentifier, string.Empty, facebookData,1, FB.AccessToken);
            ConnectionManager.Send(loginCmd,false,true);
			DateTime now = DateTime.UtcNow;
			// Ticks are 100-nanosecond units, so dividing by 10,000,000 gives whole seconds
			// counted from DateTime's zero point, not from the Unix epoch. For example, 25,000,000
			// ticks give 2.
			long nowInSeconds = now.Ticks / 10000000;
			StorageUtil.SetFbInfoTime(dict["id"].ToString(), nowInSeconds);
		}
	}
	#endregion
	
	#region payment
	/// <summary>
	/// Opens the canvas purchase dialog for a quantity of one, and the response is only logged.
	/// </summary>
	public static void makePayment(string productUrl){

		FacebookDelegate payCallback = (FBResult response) => {
			Debug.Log(response.Text);
		};
      	// canvas pay
		FB.Canvas.Pay(productUrl, "purchaseitem", 1, null, null, null, null, null, payCallback);
	}
	#endregion
	
	#region Timeline_Post
	
	/// <summary>
	/// Hides the lobby while the feed dialog is open, and TimelinePostCallback shows it again.
	/// chips and money fill the first and second placeholders of the localized caption.
	/// </summary>
	public static void SendTimelinePost(long chips,long money)
	{
		Dictionary<string, string[]> properties = null;
		FB.Feed(string.Empty, "https://apps.facebook.com/poolplus/", "Pool Plus", Localization.Get("Facebook.linkDescription"), string.Format(Localization.Get("Facebook.linkCaption"),chips,money), "https://poolplus.example/assets/images/poolplus.png?v=1", string.Empty, string.Empty, string.Empty, string.Empty, properties, TimelinePostCallback);
      	DisplayManager.instance.HideLobby();
	}


	private static void TimelinePostCallback(FBResult result)
	{
        if (!string.IsNullOrEmpty(result.Error))
        {
            Log.p("TimelinePost Error:\n" + result.Error);
        }
        else
        {
            Log.p("TimelinePost:" + result.Text);
        }
	  	// Runs on success and on error alike, so the lobby does not stay hidden.
	  	DisplayManager.instance.ShowLobby();
	}
	#endregion

	#region Invite_Friends
	public static void CallAppRequestAsFriendSelector()
	{
      	string title = Localization.Get("FriendSelectorTitle");
        string message = Localization.Get("FriendSelectorMessage");
      
		string filters = "[\"app_non_users\"]";
		string data = "{}";
		string excludeIds = string.Empty;
		
		string maxRecipientsStr = string.Empty;
		int? maxRecipients = null;
		if (maxRecipientsStr != string.Empty)
		{
			try
			{
				maxRecipients = int.Parse(maxRecipientsStr);
			}
			catch (Exception e)
			{
                Log.p(e.Message);
			}
		}
		
		// An empty exclude list is passed as null rather than as an empty array.
		string[] excludeIdsArray = (excludeIds == string.Empty) ? null : excludeIds.Split(',');

		List<object> filtersList = null;
		if (!String.IsNullOrEmpty(filters)) {
			try {
				// The filter must parse to a JSON array. Any parse failure is rethrown as a plain
				// Exception, and the original error is dropped.
				filtersList = Json.Deserialize(filters) as List<object>;
			}
			catch {
				throw new Exception("JSON Parse error");
			}
		}
		
		FB.AppRequest(message, null, filtersList, excludeIdsArray, maxRecipients, data, title, InviteCallback);


        DisplayManager.instance.HideLobby(); 
        if (DisplayManager.instance.playWithFriendsPopup != null)
        {
            DisplayManager.instance.HidePlayWithFriendsPopup();
        }
	}
  
  	/// <summary>
  	/// userId is a comma-separated list, so "12,34" gives two recipients. The empty default throws
  	/// ArgumentException, while a null value gets past the check and fails at Split.
  	/// </summary>
  	public static void CallAppRequestAsDirectRequest(string userId="")
    {
      	string title = Localization.Get("FriendSelectorTitle");
        string message = Localization.Get("FriendSelectorMessage");
		
		string query = userId;
		if (query == string.Empty) {
			throw new ArgumentException("\"To Comma Ids\" must be specificed", "to");
		}
		
		// Direct Request Usage
		FB.AppRequest(message, query.Split(','), null, null, null, string.Empty, title, InviteCallback );
      
      	DisplayManager.instance.HideLobby();
        if (DisplayManager.instance.playWithFriendsPopup != null)
        {
            DisplayManager.instance.HidePlayWithFriendsPopup();
        }
    }
	
	private static void InviteCallback(FBResult result) 
	{           
        if (!string.IsNullOrEmpty(result.Error))
        {
          	Log.p("İnvite Error Response:\n" + result.Error);
        }
		else
		{
			Log.p("İnvite Response:" + result.Text);
		}

	  	// Shows the lobby after every invite result, pairing with the HideLobby calls in both
	  	// request methods.
	  	DisplayManager.instance.ShowLobby();
	}
	#endregion
}
