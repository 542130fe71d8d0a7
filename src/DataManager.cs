/*
 * Holds the client's shared game state in one scene component: the room list, friends, cues,
 * boosters, purchase catalogs, leaderboards and the current user's balances, plus static server
 * endpoints and config. Awake publishes the instance, picks the server and starts loading config.
 * Network handlers then feed data in through the Set methods, which update the stored data and
 * refresh whichever lobby, table or shop view is active. HTTP calls run as coroutines on this
 * component using WWW, and each response handler writes its result back into fields here. Login
 * runs through getLoginHash, whose response stores secret and then either sends the login command
 * or fetches Facebook info first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using JsonFx.Json;
using Facebook;
using System;

public class DataManager : MonoBase
{
    /// <summary>
    /// Price type tags for catalog entries; nothing in this class reads them.
    /// </summary>
    public const string PRICE_TYPE_NONE = "TYPE_NONE";
    public const string PRICE_TYPE_COIN = "TYPE_COIN";
    public const string PRICE_TYPE_MONEY = "TYPE_MONEY";

    /// <summary>
    /// Set in Awake, so it stays null until this component has awakened; sendLoginCommand and
    /// createForm read it instead of this.
    /// </summary>
    public static DataManager instance;
    /// <summary>
    /// Starts as a default ConfigData and is replaced only when the pool_config response
    /// deserializes to a non-null object.
    /// </summary>
    public static ConfigData CONFIG = new ConfigData();
    public static string SERVER_PATH = "https://game.example";
    public static string SERVER_URL = "app01.game.example";
    public static int SERVER_PORT = 7691;
	
    /// <summary>
    /// Static initializers run once, so this URL and UPLOAD_IMG_PATH keep the default SERVER_PATH
    /// even after Awake switches SERVER_PATH to the debug server.
    /// </summary>
    public static string UPLOAD_IMG_URL = SERVER_PATH + "/image.php";
    public static string UPLOAD_IMG_PATH = SERVER_PATH + "/scr/";
	
    public static int version = 17;

    /// <summary>
    /// Filled from the login_hash response and sent with the login command.
    /// </summary>
    public string secret = null;
    public UserData myUserData;
    public List<RoomData> roomDatas;
    public List<FriendData> friends;
    public int availRoomIndex;
    public static UserType userType;
    public BoosterPacketData[] boosterPackets;
    public BoosterData[] userBoosters;
    public CueData[] cues;
    public CueData selectedCue;
    public ChipData[] chipDatas;
    public MoneyData[] moneyDatas;

    public List<FooterItemData> top25Friends;
    public List<FooterItemData> top25Weekly;
    public List<FooterItemData> top25Daily;

    public bool isGuest;
    public string language = "English";

    public static string imageName;

    /// <summary>
    /// A non-empty value marks the next bug report as automatic: createForm swaps it in as the
    /// message and adds the auto_report flag.
    /// </summary>
    public static string autoReportMessage = string.Empty;
    /// <summary>
    /// Starts at 1, so sendAutoReport acts on its first call and ignores later calls while the
    /// count stays at 0.
    /// </summary>
    public static int autoReportSendCount = 1;
    private static string reportKey = "REPORT_KEY_PLACEHOLDER";

    /// <summary>
    /// The order matters. The instance is published before getConfigData starts a coroutine, and
    /// the server path is chosen before config is requested, so config comes from the selected
    /// server.
    /// </summary>
    void Awake()
    {
        Localization.language = language;
        instance = this;
        // userType is fixed to ANDROID here, so the non-standalone branch below is always taken.
        userType = UserType.ANDROID;

        if (userType != UserType.STANDALONE)
        {
            // Debug builds, or a Facebook app ID equal to the configured debug value, are pointed
            // at a local test server.
            if (Debug.isDebugBuild || FBSettings.AppId == "DEBUG_FB_APP_ID_PLACEHOLDER")
            {
                SERVER_PATH = "http://10.96.11.17";
                SERVER_URL = "10.96.11.17";
            }
        }

        getConfigData();
        BIManager.Initilize();
	}

    /// <summary>
    /// Copies the array into a fresh list and sorts it by ascending bet. For example, bets 500, 100
    /// and 1000 become 100, 500, 1000. List.Sort is not stable, so rooms with equal bets may appear
    /// in any order.
    /// </summary>
    public void SetRooms(RoomData[] rooms)
    {
        roomDatas = new List<RoomData>();
        foreach (RoomData roomData in rooms)
        {
            roomDatas.Add(roomData);
        }
        roomDatas.Sort(CompareRoomData);
    }

    private int CompareRoomData(RoomData data1, RoomData data2)
    {
        return data1.bet.CompareTo(data2.bet);
    }

    /// <summary>
    /// Returns the room's position in the bet-sorted list. An unknown room ID gives 0, the same
    /// result as the cheapest room.
    /// </summary>
    public int GetRoomIndex(int roomId)
    {
        int roomIndex = 0;
        for (int i = 0; i < roomDatas.Count; i++)
        {
            if (roomDatas[i].roomId == roomId)
            {
                roomIndex = i;
                break;
            }
        }

        return roomIndex;
    }

    /// <summary>
    /// The installed list is stored by reference and flagged as installed. Not-installed Facebook
    /// friends get their names passed through StringUtil.GetNameString and are appended. The
    /// combined list is then sorted by chips, highest first, and the first 25 become footer entries
    /// ranked 1 to 25. For example, chips 300, 900, 100 give ranks 1 (900), 2 (300), 3 (100).
    /// </summary>
    public void setFriends(List<FriendData> friends, List<FriendData> notInstalledFriends)
    {
        this.friends = friends;
        foreach (FriendData friend in this.friends)
        {
            friend.isInstalled = true;
        }

        foreach (FriendData notInstalledFriend in notInstalledFriends)
        {
            notInstalledFriend.userName = StringUtil.GetNameString(notInstalledFriend.userName);
            notInstalledFriend.isFacebookFriend = true;
            notInstalledFriend.isInstalled = false;
            addFriend(notInstalledFriend);
        }

        // friends is the same list as this.friends, so the sort also orders the stored list.
        friends.Sort(CompareFriendData);

        top25Friends = new List<FooterItemData>();
        int i = 0;
        foreach (FriendData friend in this.friends)
        {
            if (i >= 25)
            {
                break;
            }

            FooterItemData dataObj = new FooterItemData();
            dataObj.userId = friend.userId;
            dataObj.userName = friend.userName;
            dataObj.level = friend.level;
            dataObj.chips = friend.chips;
            dataObj.rank = i + 1;
            top25Friends.Add(dataObj);
            i++;
        }
    }

    /// <summary>
    /// Arguments are compared in reverse order to get a descending sort by chips.
    /// </summary>
    private static int CompareFriendData(FriendData data1, FriendData data2)
    {
        return data2.chips.CompareTo(data1.chips);
    }

    public void addFriend(FriendData friendData)
    {
        friends.Add(friendData);
    }

    /// <summary>
    /// Removes only the first friend with this ID, and does nothing if none matches.
    /// </summary>
    public void removeFriend(string userId)
    {
        FriendData friendData = null;
        foreach (FriendData friend in friends)
        {
            if (friend.userId == userId)
            {
                friendData = friend;
                break;
            }
        }

        if (friendData != null)
        {
            friends.Remove(friendData);
        }
    }

    public FriendData getFriend(string userId)
    {
        foreach (FriendData friend in friends)
        {
            if (friend.userId == userId)
            {
                return friend;
            }
        }

        return null;
    }

    /// <summary>
    /// Updates the first friend with this ID and refreshes that friend's row if the
    /// play-with-friends popup exists. Unknown IDs are ignored.
    /// </summary>
    public void UpdateFriend(string userId, bool isInTable, bool online, bool isAvailForChallenge)
    {
        foreach (FriendData friendData in friends)
        {
            if (friendData.userId == userId)
            {
                friendData.isInTable = isInTable;
                friendData.online = online;
                friendData.isAvailForChallenge = isAvailForChallenge;

                if (DisplayManager.instance.playWithFriendsPopup != null)
                {
                    DisplayManager.instance.playWithFriendsPopup.UpdateFriendItem(friendData);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Marks each owned cue ID as purchased in the cue catalog. IDs not found in cues are skipped,
    /// and cues that are not listed keep their current flag.
    /// </summary>
    public void SetUserCues(string[] userCues)
    {
        foreach (string myCueId in userCues)
        {
            foreach (CueData cue in cues)
            {
                if (cue.cueId == myCueId)
                {
                    cue.isPurchased = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// An unknown ID leaves selectedCue unchanged, but that ID is still passed to the active game
    /// and lobby views to change the cue sprite.
    /// </summary>
    public void SetSelectedCue(string selectedCueId)
    {
        foreach (CueData cue in cues)
        {
            if (cue.cueId == selectedCueId)
            {
                selectedCue = cue;
                break;
            }
        }

        if (NGUITools.GetActive(DisplayManager.instance.game.gameObject))
        {
            DisplayManager.instance.game.table.myCue.ChangeCueSprite(selectedCueId);
        }

        if (NGUITools.GetActive(DisplayManager.instance.lobby.gameObject))
        {
            DisplayManager.instance.lobby.changeCueSprite(selectedCueId);
        }
    }

    public CueData GetCueData(string cueId)
    {
        foreach (CueData cue in cues)
        {
            if (cue.cueId == cueId)
            {
                return cue;
            }
        }

        return null;
    }

    /// <summary>
    /// Sets the selection without refreshing any cue sprite, unlike SetSelectedCue.
    /// </summary>
    public void changeSelectedCue(CueData cueData)
    {
        selectedCue = cueData;
    }

    public BoosterData GetBoosterData(BoosterType boosterId)
    {
        foreach (BoosterData booster in userBoosters)
        {
            if (booster.boosterId == boosterId)
            {
                return booster;
            }
        }

        return null;
    }

    /// <summary>
    /// Collects the packets for one booster type in catalog order into a two-slot array. If fewer
    /// than two match, the remaining slots stay null.
    /// </summary>
    public BoosterPacketData[] GetBoosterPackets(BoosterType boosterId)
    {
        BoosterPacketData[] foundBoosterPackets = new BoosterPacketData[2];
        int i = 0;
        foreach (BoosterPacketData boosterPacket in boosterPackets)
        {
            if (boosterPacket.boosterId == boosterId)
            {
                foundBoosterPackets[i] = boosterPacket;
                i++;
            }
        }

        return foundBoosterPackets;
    }

    public BoosterPacketData GetBoosterPacket(string packetId)
    {
        foreach (BoosterPacketData boosterPacket in boosterPackets)
        {
            if (boosterPacket.packetId == packetId)
            {
                return boosterPacket;
            }
        }

        return null;
    }

    /// <summary>
    /// Injects a script tag for SERVER_PATH/assets/js/init.js before the first child of the hosting
    /// page's body, using Application.ExternalEval.
    /// </summary>
    public void InitilizeJs()
    {
        string js = "var headerElement = document.createElement('script');" +
                    "headerElement.src='" + SERVER_PATH + "/assets/js/init.js';" +
                    "headerElement.type='text/javascript';" +
                    "var body = document.getElementsByTagName('body')[0];" +
                    "var insertionPoint = body.children[0]; " +
                    "body.insertBefore(headerElement, insertionPoint);";
        Application.ExternalEval(js);
    }

    /// <summary>
    /// Asks the server to refresh chips, closes the shop, then shows the confirmation popup for the
    /// purchase whose URL matches.
    /// </summary>
    public void PaymentCallBack(string url)
    {
        ConnectionManager.Send(new ChipRefreshCmdOut(), false, false);
        DisplayManager.instance.HideShopPopup();
        ShowPaymentPopup(url);
    }

    /// <summary>
    /// Chip catalog entries are checked before money entries, and the first URL match wins. If
    /// nothing matches, no popup is shown. Only chip purchases by Facebook users are also reported
    /// to BIManager.
    /// </summary>
    public void ShowPaymentPopup(string url)
    {
        foreach (PurchaseData purchaseData in chipDatas)
        {
            if (purchaseData.url == url)
            {
                DisplayManager.instance.ShowPaymentPopup(purchaseData.title, PaymentPopup.TYPE_CHIP);
                if (myUserData.userType == (int)UserType.FACEBOOK)
                {
                    BIManager.sendKontagentSocPurchase(purchaseData.url, purchaseData.price.ToString(), purchaseData.currency.ToString());
                }
                return;
            }
        }

        foreach (PurchaseData purchaseData in moneyDatas)
        {
            if (purchaseData.url == url)
            {
                DisplayManager.instance.ShowPaymentPopup(purchaseData.title, PaymentPopup.TYPE_MONEY);
                return;
            }
        }
    }

    /// <summary>
    /// Looks up a purchase by store ID, chips first and then money. Returns null if neither catalog
    /// has it.
    /// </summary>
    public PurchaseData GetPurchaseDataWithId(string id)
    {
        foreach (PurchaseData purchaseData in chipDatas)
        {
            if (purchaseData.store_id == id)
            {
                return purchaseData;
            }
        }

        foreach (PurchaseData purchaseData in moneyDatas)
        {
            if (purchaseData.store_id == id)
            {
                return purchaseData;
            }
        }

        return null;
    }

    public void SetMyUserLevel(int level, string levelGroup, long exp)
    {
        myUserData.level = level;
        myUserData.levelGroup = levelGroup;
        myUserData.exp = exp;

        // The lobby view is refreshed when it is active; otherwise the user's table profile is
        // updated.
        if (NGUITools.GetActive(DisplayManager.instance.lobby))
        {
            DisplayManager.instance.lobby.playerProfile.RefreshLevel();
        }
        else
        {
            setTableProfile();
        }
    }

    public void SetMyUserChips(long chips)
    {
        // In offline games the stored chip balance is not overwritten and no view is refreshed.
        if (Game.isOfflineGame)
        {
            return;
        }
        myUserData.chips = chips;
        if (NGUITools.GetActive(DisplayManager.instance.lobby))
        {
            DisplayManager.instance.lobby.RefreshChipsAndMoney();
            DisplayManager.instance.lobby.playerProfile.RefreshChips();
        }
        else
        {
            setTableProfile();
        }

        // The shop popup is refreshed whenever it exists, whether the lobby or the table is
        // showing.
        if (DisplayManager.instance.shopPopup != null)
        {
            DisplayManager.instance.shopPopup.SetChipAndMoney();
        }
    }

    public void SetMyUserMoney(long money)
    {
        if (Game.isOfflineGame)
        {
            return;
        }

        myUserData.money = money;
        if (NGUITools.GetActive(DisplayManager.instance.lobby))
        {
            DisplayManager.instance.lobby.RefreshChipsAndMoney();
        }
        else
        {
            setTableProfile();
        }

        if (DisplayManager.instance.shopPopup != null)
        {
            DisplayManager.instance.shopPopup.SetChipAndMoney();
        }
    }

    /// <summary>
    /// Does nothing if the table has no profile for the current user.
    /// </summary>
    void setTableProfile()
    {
        PlayerProfile profile = DisplayManager.instance.tableUI.getProfile(myUserData.userId);
        if (profile != null)
        {
            profile.UpdateUserData(myUserData);
        }
    }

    public void getTop25Lists()
    {
        Log.p("httpRequested  =>>>  " + SERVER_PATH + "/leaderboard");
        WWW www = new WWW(SERVER_PATH + "/leaderboard");
        StartCoroutine(WaitForTop25Request(www));
    }

    /// <summary>
    /// DateTime ticks count 100 ns intervals since year 1, so dividing by TicksPerMillisecond
    /// (10,000) gives milliseconds since then, not since the Unix epoch. For example, 10,000,000
    /// ticks gives 1000.
    /// </summary>
    public static long GetTimeStampInMiliseconds()
    {
        System.DateTime d = System.DateTime.UtcNow;
        return d.Ticks / System.TimeSpan.TicksPerMillisecond;
    }

    /// <summary>
    /// yield return on a WWW waits until the download finishes. On an error or a null result, the
    /// previous daily and weekly lists are kept.
    /// </summary>
    IEnumerator WaitForTop25Request(WWW www)
    {
        yield return www;
        // check for errors
        if (www.error == null)
        {
            Log.p("httpResponse  <<<=  " + SERVER_PATH + "/leaderboard");
            JsonReader reader = new JsonReader(www.text);
            Top25Datas deserialized = reader.Deserialize<Top25Datas>();
            if (deserialized != null)
            {
                top25Daily = deserialized.daily;
                top25Weekly = deserialized.weekly;
            }
        }
    }

    /// <summary>
    /// Posts the FPS log JSON as the form field json. The response is only logged.
    /// </summary>
    public void SendFpsLog(string fpsLogJsonString)
    {
        WWWForm form = new WWWForm();
        form.AddField("json", fpsLogJsonString);

        Log.p("httpRequested  =>>>  " + SERVER_PATH + "/fps_log");
        WWW www = new WWW(SERVER_PATH + "/fps_log", form);
        StartCoroutine(WaitForFpsLog(www));
    }

    IEnumerator WaitForFpsLog(WWW www)
    {
        yield return www;

        Log.p("httpResponse  <<<= " + SERVER_PATH + "/fps_log");
        Log.p("www.text = " + www.text);
        Log.p("www.error = " + www.error);
    }

    public void sendLoginCommand()
    {
        LoginCmdOut loginCommand = new LoginCmdOut("name", FB.UserId, instance.secret, "v1.0", SystemInfo.deviceUniqueIdentifier,
                                                    string.Empty, null, 0, FB.AccessToken);
        ConnectionManager.Send(loginCommand, false, false);
    }

    public void getLoginHash()
    {
        WWWForm form = new WWWForm();
        form.AddField("access_token", FB.AccessToken);
        form.AddField("uid", FB.UserId);

        WWW www = new WWW(SERVER_PATH + "/login_hash", form);
        StartCoroutine(WaitForLoginHash(www));
    }

    /// <summary>
    /// On success, the hash becomes secret. The current time in seconds since year 1 is then
    /// compared with the time stored for this Facebook user. If less than 172,800 seconds (2 × 24 ×
    /// 3600, two days) have passed, the login command is sent at once; otherwise Facebook info is
    /// fetched first. If the request fails or the status is false, nothing further happens.
    /// </summary>
    IEnumerator WaitForLoginHash(WWW www)
    {
        yield return www;
        Log.p("httpResponse  <<<=  " + SERVER_PATH + "/login_hash");
        // check for errors
        if (www.error == null)
        {
            JsonReader reader = new JsonReader(www.text);
            Dictionary<string, object> deserialized = reader.Deserialize<Dictionary<string, object>>();
            bool status = deserialized != null && (bool)deserialized["status"];
            Log.p("www.text.status = " + status);
            if (deserialized != null && status == true)
            {
                secret = deserialized["hash"] as string;

                long storedFbInfoTime = StorageUtil.GetFbInfoTime(FB.UserId);
                System.DateTime time = System.DateTime.UtcNow;
                long timeStamp = time.Ticks / System.TimeSpan.TicksPerSecond;
                long deltatime = timeStamp - storedFbInfoTime;

                if (deltatime < 2 * 24 * 3600)
                {
                    sendLoginCommand();
                }
                else
                {
                    FacebookUtils.GetFacebookInfo();
                }
            }
        }
    }

    public void getConfigData()
    {
        WWW w = new WWW(SERVER_PATH + "/pool_config");
        StartCoroutine(WaitForConfigRequest(w));
    }

    /// <summary>
    /// A failed or empty response leaves CONFIG at its previous value.
    /// </summary>
    IEnumerator WaitForConfigRequest(WWW www)
    {
        yield return www;
        // check for errors

        if (www.error == null)
        {
            JsonReader reader = new JsonReader(www.text);
            ConfigData deserialized = reader.Deserialize<ConfigData>();
            if (deserialized != null)
            {
                CONFIG = deserialized;
            }
        }
    }

    /// <summary>
    /// StartCoroutine runs SendReportRequest up to its first yield at once, so the form is built
    /// and the request started before the report popup is hidden and the info popup is shown.
    /// </summary>
    public void sendReport(string subjectText, string messageText)
    {
        StartCoroutine(SendReportRequest(subjectText, messageText));
        DisplayManager.instance.HideReportPopup();
        DisplayManager.instance.ShowInfoPopup();
        DisplayManager.instance.infoPopup.init(Localization.Get("ReportPopup.SendMessage"), ButtonType.OK, Localization.Get("ReportPopup.SendTitle"));
    }

    /// <summary>
    /// autoReportMessage is cleared only after the response arrives. A non-empty value marks this
    /// report as automatic, so the report popup is hidden again.
    /// </summary>
    IEnumerator SendReportRequest(string subjectText, string messageText)
    {
        WWWForm form = createForm(subjectText, messageText);

        WWW w = new WWW(SERVER_PATH + "/bugreport", form);
        Log.p("report from sended");
        yield return w;
        if (!string.IsNullOrEmpty(w.error))
        {
            Log.w(w.error);
        }
        else
        {
            Log.p(w.text);  // text of success page
        }
        if (autoReportMessage != string.Empty)
        {
            DisplayManager.instance.HideReportPopup();
            Log.p("autoreport sended");
        }
        else
        {
            Log.p("report sended");
        }
        autoReportMessage = string.Empty;
    }

    /// <summary>
    /// The subject text passed by sendReport arrives as the email argument and is sent in the email
    /// field. The time field and the hash are both built from the same d, so the hashed value
    /// contains the exact time string that is sent. The hash input is the user ID, that file time
    /// and reportKey, concatenated in that order.
    /// </summary>
    WWWForm createForm(string email, string message = "")
    {
        System.DateTime d = System.DateTime.UtcNow;

        WWWForm form = new WWWForm();
        if (autoReportMessage != string.Empty)
        {
            message = autoReportMessage;
            form.AddField("auto_report", 1);
        }
        form.AddField("user_id", instance.myUserData.userId);
        form.AddField("access_token", FB.AccessToken);
        form.AddField("name", instance.myUserData.userName);
        form.AddField("email", email);
        form.AddField("message", message);
        form.AddField("log", "FPS:" + DisplayManager.instance.GetFpsListLog() + "\nPing:" + PingManager.GetPingLog() + "\n" + Log.LogString);
        form.AddField("screenshot", imageName);
        form.AddField("source", "android");
        form.AddField("time", d.ToFileTimeUtc().ToString());
        form.AddField("lang", Localization.language);
        form.AddField("hash", StringUtil.ComputeHash(instance.myUserData.userId.ToString() + d.ToFileTimeUtc() + reportKey));

        return form;
    }

    /// <summary>
    /// Each call uses up one unit of autoReportSendCount, stores the message for createForm and
    /// asks for a screenshot.
    /// </summary>
    public void sendAutoReport(string message)
    {
        if (autoReportSendCount > 0)
        {
            autoReportSendCount--;
            autoReportMessage = message;
            DisplayManager.instance.takeScreenShot();

            if (DisplayManager.instance.reportPopup != null)
            {
                // Moves an existing report popup to x −1000 and the largest float for y and z, far
                // outside any normal view.
                DisplayManager.instance.reportPopup.transform.position = DisplayManager.instance.reportPopup.transform.position.set(x: -1000f, y: float.MaxValue, z: float.MaxValue);
            }
        }
    }
}
