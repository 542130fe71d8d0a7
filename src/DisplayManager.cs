using UnityEngine;
using JsonFx.Json;

#if UNITY_WEBPLAYER
using ModestTree.Util.Debugging;
#elif UNITY_WEBGL
using ModestTree.Util.Debugging;
#endif

public class DisplayManager : MonoBase
{
    private const float ratioLimit = 1.6666666F;
    public static bool isWideResolution;

    public static DisplayManager instance = null;
    void Awake()
    {
        base.Awake();
        instance = this;
        UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
        float aspectRatio = 1f * UnityEngine.Screen.width / UnityEngine.Screen.height;
        isWideResolution = (aspectRatio >= ratioLimit);
    }
    void Start()
    {
        base.Start();
        this.OnFpsStart();
    }
    void Update()
    {
        base.Update();

        if (fullScreen != UnityEngine.Screen.fullScreen)
        {
            ResponsiveCamera.setCamerasForFullScreen();
        }
        fullScreen = UnityEngine.Screen.fullScreen;

        if (DataManager.CONFIG.isFpsLogEnable)
        {
            OnFpsUpdate();
        }

        OnMobileBackButtonChecked();
    }

    private void OnMobileBackButtonChecked()
    {
        if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
        {
            if (showedPopup != null)
            {
                showedPopup.OnMobileBackClicked();
            }
            else if (NGUITools.GetActive(tableUI.gameObject))
            {
                if (settingsPanel == null)
                    ShowSettingsPanel();
                settingsPanel.OnLeaveClicked();
            }
            else
            {
                Log.p("android back quit app");
                Application.Quit();
            }
        }
    }

    private bool fullScreen;

    public void ShowLobby()
    {
        NGUITools.SetActive(lobby.gameObject, true);

        if (welcomeView != null)
        {
            HideWelcomeView();
        }
    }

    public void HideLobby()
    {
        NGUITools.SetActive(lobby.gameObject, false);
    }

    public void ShowTableUI()
    {
        NGUITools.SetActive(tableUI.gameObject, true);
    }

    public void HideTableUI()
    {
        NGUITools.SetActive(tableUI.gameObject, false);
        HideSettingsPanel();
    }

    public void ShowWelcomeView()
    {
        welcomeView = NGUITools.AddChild(GetViewContainer(true), GetPrefab("ngui/views/WelcomeView", false)).GetComponent<WelcomeView>();
    }

    public void HideWelcomeView()
    {
        NGUITools.Destroy(welcomeView.gameObject);
        welcomeView = null;
    }

    private Popup showedPopup = null;
    public UIRoot uIRoot;
    public LobbyM lobbyM;
    public LobbyW lobbyW;
    public Game game;
    public TableUIM tableUIM;
    public TableUIW tableUIW;

    public void ShowFriendRequestPopup(UserData userData, string popupType, bool result)
    {
        friendRequestPopup = ShowPopup("FriendRequestPopup", true).GetComponent<FriendRequestPopup>();
        if (friendRequestPopup != null)
            friendRequestPopup.UpdateData(userData, popupType, result);
    }

    public FriendRequestPopup friendRequestPopup;

    public void HideFriendRequestPopup()
    {
        HidePopup(friendRequestPopup);
        friendRequestPopup = null;
    }

    public void ShowGameEndPopup()
    {

        gameEndPopup = ShowPopup("GameEndPopup", true).GetComponent<GameEndPopup>();
    }
    public GameEndPopup gameEndPopup;

    public void HideGameEndPopup()
    {
        HidePopup(gameEndPopup);
        gameEndPopup = null;
    }

    public void ShowGameStartPopup()
    {

        gameStartPopup = ShowPopup("GameStartPopup", true).GetComponent<GameStartPopup>();
    }
    public GameStartPopup gameStartPopup;

    public void HideGameStartPopup()
    {
        HidePopup(gameStartPopup);
        gameStartPopup = null;
    }

    public void ShowInfoPopup()
    {

        infoPopup = ShowPopup("InfoPopup", true).GetComponent<InfoPopup>();
    }
    public InfoPopup infoPopup;

    public void HideInfoPopup()
    {
        HidePopup(infoPopup);
        infoPopup = null;
    }

    public void ShowLevelUpPopup()
    {

        levelUpPopup = ShowPopup("LevelUpPopup", true).GetComponent<LevelUpPopup>();
    }
    public LevelUpPopup levelUpPopup;

    public void HideLevelUpPopup()
    {
        HidePopup(levelUpPopup);
        levelUpPopup = null;
    }

    public void ShowProfilePopup(UserData userData)
    {
        profilePopup = ShowPopup("ProfilePopup", true).GetComponent<ProfilePopup>();
        if (profilePopup != null)
            profilePopup.UpdateData(userData);
    }

    public FAQPopup FAQPopup;
    public ProfilePopup profilePopup;

    public void HideProfilePopup()
    {
        HidePopup(profilePopup);
        profilePopup = null;
    }

    public void ShowReportPopup()
    {
        takeScreenShot();
    }
    public ReportPopup reportPopup;

    public void HideReportPopup()
    {
        if (reportPopup == null)
            return;
        HidePopup(reportPopup);
        reportPopup.screenShot.material = null;
        reportPopup = null;
    }

    public void ShowSettingsPopup()
    {

        settingsPopup = ShowPopup("SettingsPopup", true).GetComponent<SettingsPopup>();
    }
    public SettingsPopup settingsPopup;

    public void HideSettingsPopup()
    {
        HidePopup(settingsPopup);
        settingsPopup = null;
    }

    public void ShowShopPopup(int type)
    {

        shopPopup = ShowPopup("ShopPopup", true).GetComponent<ShopPopup>();
        if (shopPopup != null)
            shopPopup.changeTab(type);
    }
    public ShopPopup shopPopup;

    public void HideShopPopup()
    {
        if (shopPopup == null)
            return;
        HidePopup(shopPopup);
        shopPopup = null;
    }

    

    public void ShowTop25Popup()
    {
        top25Popup = ShowPopup("Top25Popup", true).GetComponent<Top25Popup>();
        if (top25Popup != null)
        {
            top25Popup.refreshItems(Top25Panel.TYPE_WEEKLY);
        }
    }

    public Top25Popup top25Popup;

    public void HideTop25Popup()
    {
        HidePopup(top25Popup);
        top25Popup = null;
    }

    public void ShowPlayWithFriendsPopup()
    {
        playWithFriendsPopup = ShowPopup("PlayWithFriendsPopup", true).GetComponent<PlayWithFriendsPopup>();
    }

    public PlayWithFriendsPopup playWithFriendsPopup;

    public void HidePlayWithFriendsPopup()
    {
        HidePopup(playWithFriendsPopup);
        playWithFriendsPopup = null;
    }

    public void ShowSettingsPanel()
    {
        settingsPanel = ShowPopup("SettingsPanel", false).GetComponent<SettingsPanel>();

        UIWidget widget = settingsPanel.GetComponent<UIWidget>();
        widget.SetAnchor(instance.uIRoot.transform);
        widget.leftAnchor.Set(1f, -395f);
        widget.rightAnchor.Set(1f, -295f);
        widget.topAnchor.Set(1f, -583f);
        widget.bottomAnchor.Set(1f, -483f);
    }
    public SettingsPanel settingsPanel;

    public void HideSettingsPanel()
    {
        HidePopup(settingsPanel, false);
        settingsPanel = null;
    }

    public void ShowChatPanel()
    {
        chatPanel = ShowPopup("ChatPanel", false).GetComponent<ChatPanel>();

        UIWidget widget = chatPanel.GetComponent<UIWidget>();
        widget.SetAnchor(instance.uIRoot.transform);
        widget.leftAnchor.Set(0.5f, -123f - 10f);
        widget.rightAnchor.Set(0.5f, -23f - 10f);
        widget.topAnchor.Set(1f, -584f);
        widget.bottomAnchor.Set(1f, -484f);
    }
    public ChatPanel chatPanel;

    public void HideChatPanel()
    {
        HidePopup(chatPanel, false);
        chatPanel = null;
    }

    public void ShowChatBaloons()
    {
        chatBaloons = ShowPopup("ChatBaloons", false).GetComponent<ChatBaloon>();
    }
    public ChatBaloon chatBaloons;

    public void HideChatBaloons()
    {
        HidePopup(chatBaloons, false);
        chatBaloons = null;
    }

    public void ShowMessagePanel(string message)
    {
        if (tutorialPanel != null || game.IsInvoking("checkTutorial"))
            return;
        if (messagePanel != null)
        {
            HideMessagePanel();
        }
        messagePanel = ShowPopup("MessagePanel", false).GetComponent<MessagePanel>();
        if (messagePanel != null)
            messagePanel.showMessage(message);
    }
    public MessagePanel messagePanel;

    public void HideMessagePanel()
    {
        HidePopup(messagePanel, false);
        messagePanel = null;
    }

    public void ShowSpinPopup()
    {
        spinPopup = ShowPopup("SpinPopup", true).GetComponent<SpinInteraction>();
    }
    public SpinInteraction spinPopup;
    public WelcomeView welcomeView;

    public void HideSpinPopup()
    {
        HidePopup(spinPopup);
        spinPopup = null;
    }

    public void ShowPaymentPopup(string value, string type)
    {
        paymentPopup = ShowPopup("PaymentPopup", true).GetComponent<PaymentPopup>();
        if (paymentPopup != null)
            paymentPopup.init(value, type);
    }
    public PaymentPopup paymentPopup;

    public void HidePaymentPopup()
    {
        HidePopup(paymentPopup);
        paymentPopup = null;
    }

    public void ShowDailyBonusPopup()
    {
        dailyBonusPopup = ShowPopup("DailyBonusPopup", true).GetComponent<DailyBonusPopup>();
    }
    public DailyBonusPopup dailyBonusPopup;

    public void HideDailyBonusPopup()
    {
        HidePopup(dailyBonusPopup);
        dailyBonusPopup = null;
    }

    public void ShowFAQPopup()
    {
        this.FAQPopup = ShowPopup("FAQPopup", true).GetComponent<FAQPopup>();
    }

    public void HideFAQPopup()
    {
        HidePopup(this.FAQPopup);
        this.FAQPopup = null;
    }

    public void ShowTutorialPanel()
    {
        if (tutorialPanel == null && !TutorialScript.tutorialShowed)
            tutorialPanel = ShowPopup("TutorialPanel", false).GetComponent<TutorialScript>();
    }
    public TutorialScript tutorialPanel;

    public void HideTutorialPanel()
    {
        if (tutorialPanel != null)
        {
            HidePopup(tutorialPanel);
            tutorialPanel = null;
        }
    }

    private GameObject ShowPopup(string className, bool blockMouseEvents = true)
    {
        if(showedPopup!=null && blockMouseEvents)
        {
            // Another popup opens over the start or end popup, which stays the blocking one.
            if (showedPopup is GameEndPopup || showedPopup is GameStartPopup)
            {
                if (className != "GameStartPopup")
                    blockMouseEvents = false;
            }
            if (blockMouseEvents)
                HidePopup(showedPopup, false);
        }
        

        GameObject popupContainer = GetPopupContainer();
        GameObject popup = NGUITools.AddChild(popupContainer, GetPrefab("ngui/popups/" + className, true));

        if (blockMouseEvents)
            showedPopup = popup.GetComponent<Popup>();

        if (blockMouseEvents)
        {
            lobby.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
            tableUI.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        }

        return popup;
    }

    private void HidePopup(Popup popup, bool isPopup = true)
    {
        if (popup == null)
            return;
        if (!popup.gameObject.activeInHierarchy)
            return;
        NGUITools.Destroy(popup.gameObject);
        if (showedPopup == popup)
        {
            showedPopup = null;
        }

        // The screens behind take clicks again only when no blocking popup stays open.
        if (showedPopup != null)
            return;
        lobby.gameObject.layer = LayerMask.NameToLayer("NGUI");
        tableUI.gameObject.layer = LayerMask.NameToLayer("NGUI");
    }

    public static GameObject GetPrefab(string path, bool isMulti = false)
    {
        if (isMulti)
        {
            return Resources.Load<GameObject>(path + "M");
        }
        else
        {
            return Resources.Load<GameObject>(path);
        }
    }
    public static GameObject GetViewContainer(bool isMulti = false)
    {
        if (isMulti)
        {
            return GameObject.Find("MobileViews");
        }
        else
        {
            return GameObject.Find("CommonViews");
        }
    }

    public static GameObject GetPopupContainer()
    {
        return GameObject.Find("PopupsM");
    }

    public Lobby lobby
    {
        get { return lobbyM; }
    }

    public TableUI tableUI
    {
        get { return tableUIM; }
    }

    public float updateInterval = 1;
    // Framerate is calculated using a float for precision
    private float accum = 0;
    // FPS accumulated over the interval
    private int frames = 0;
    // Frames drawn over the interval
    private float timeleft;
    // Left time for current interval

    private void OnFpsStart()
    {
        timeleft = updateInterval;
    }

    private void OnFpsUpdate()
    {

        timeleft -= Time.deltaTime;
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        if (timeleft <= 0.0)
        {
            int avgFPS = (int)(accum / frames);

            addFpsToList(avgFPS);
            // Interval ended - start new interval
            timeleft = updateInterval;

            accum = 0.0F;
            frames = 0;
        }
    }

    private System.Collections.Generic.List<int> fpsList = new System.Collections.Generic.List<int>();
    private int minFps = DataManager.CONFIG.minFps;
    private int countForFpsLog = DataManager.CONFIG.countForFpsLog;
    private int minFpsValue = 500;

    private void addFpsToList(int fps)
    {
        fpsList.Add(fps);
        if (fpsList.Count > 100)
        {
            fpsList.RemoveAt(0);
        }

        minFpsValue = Mathf.Min(minFpsValue, fps);

        if (fps < minFps)
        {
            countForFpsLog--;
            if (countForFpsLog == 0)
            {
                sendFpsLog(false);
            }
        }
    }

    public string GetFpsListLog()
    {
        string result = string.Empty;
        foreach (int val in fpsList)
        {
            result = result + val.ToString() + ",";
        }

        return result;
    }

    int avgFpsValue = 0;

    public void sendFpsLog(bool isSucceed)
    {
        if (!DataManager.CONFIG.isFpsLogEnable)
            return;
        DataManager.CONFIG.isFpsLogEnable = false;

        foreach (int val in fpsList)
        {
            avgFpsValue += val;
        }
        avgFpsValue = avgFpsValue / fpsList.Count;

        string request =
            new DeviceInfoData(DataManager.instance.myUserData.userId, this.GetFpsListLog(), minFpsValue, avgFpsValue, isSucceed).ToString();

        DataManager.instance.SendFpsLog(request);
    }

    public void onFullScreenClicked()
    {
        var mainCamera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
        if (!Screen.fullScreen)
        {
            Log.p("fullscreen:", Screen.currentResolution.width, Screen.currentResolution.height);
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
        }   
        else
        {
            Screen.fullScreen = false;
        }   
    }

    public void takeScreenShot()
    {
        StartCoroutine(ScreenshotEncode());
    }

    System.Collections.IEnumerator ScreenshotEncode()
    {
        // wait for graphics to render
        yield return new WaitForEndOfFrame();

        // create a texture to pass to encoding
        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        // put buffer into texture
        texture.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
        texture.Apply();

        // split the process up--ReadPixels() and the GetPixels() call inside of the encoder are both pretty heavy
        JPGEncoder encoder = new JPGEncoder(texture, 50.0f);
        while (!encoder.isDone)
            yield return null;

        reportPopup = ShowPopup("ReportPopup", true).GetComponent<ReportPopup>();
        reportPopup.screenshotBytes = encoder.GetBytes();

        var shader = Shader.Find("Unlit/Transparent Colored");
        if (shader != null)
        {
            var material = new Material(shader);
            material.mainTexture = texture;

            reportPopup.screenShot.material = material;
            reportPopup.screenShot.color = Color.white;
            reportPopup.screenShot.MakePixelPerfect();
        }
    }
}
