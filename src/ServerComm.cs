/*
 * Manages one long-lived connection to the game backend. It asks a main server for a game server
 * address, moves its socket to that server, then creates an account or logs in and keeps the
 * session it gets back. Init starts the lookup, and Update drives the rest each frame: retrying
 * the lookup, sending keep-alives after quiet periods, retrying failed logins and handling
 * incoming replies. The user id is kept across launches in PlayerPrefs and decides between
 * creating an account and logging in. The session id gates every public report method, which
 * returns false without sending while no session exists. Purchase receipts are checked separately
 * by an HTTP form post run in a coroutine.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using jaldator.protocol;

public class ServerComm : MonoBehaviour {

    /// <summary>
    /// Set by the first Awake; any later copy destroys itself there, so Instance returns the
    /// surviving object, or null before any Awake has run.
    /// </summary>
    private static ServerComm instance;

    /// <summary>
    /// Server that answers the game server lookup; the socket built in Awake points here until a
    /// successful lookup reply replaces it.
    /// </summary>
    [SerializeField]
    protected string mainServerIp = "203.0.113.10";
    [SerializeField]
    protected int mainServerPort = 443;

    /// <summary>
    /// Sent in the lookup request and also used as a path segment of the receipt validation URL.
    /// </summary>
    [SerializeField]
    protected int gameId = 1;

    /// <summary>
    /// Sent only in the game server lookup request.
    /// </summary>
    [SerializeField]
    protected string secretKey = string.Empty;

    /// <summary>
    /// Sent with the lookup, create account and login requests; the lookup reply can flag that this
    /// version must be updated.
    /// </summary>
    [SerializeField]
    protected int clientVersion = 1;

    /// <summary>
    /// Gates all output of log; verboseSocket is passed on to every ClientSocket this class builds.
    /// </summary>
    [SerializeField]
    protected bool verbose = false;
    [SerializeField]
    protected bool verboseSocket = false;

    /// <summary>
    /// Replaced once the lookup succeeds, so requests sent before that go to the main server and
    /// later ones go to the game server.
    /// </summary>
    private ClientSocket cs;

    // GetGameServerInfo members
    private const int GET_GAME_SERVER_INTERVAL_SECONDS = 300;
    /// <summary>
    /// Game time at which Update repeats the lookup; -1 means no repeat is scheduled.
    /// </summary>
    float getGameServerNextAttemptTime = -1;
    /// <summary>
    /// Stays empty until a lookup reply without the update flag arrives; Update treats empty as
    /// still looking.
    /// </summary>
    string gameServerIp = string.Empty;
    int gameServerPort;
    string mobileDeviceId;
    /// <summary>
    /// These two objects are filled in by Init and then placed by reference into every create
    /// account and login request.
    /// </summary>
    SNType snType = new SNType();
    ClientType clientType = new ClientType();
    string languageCode;

    // CreateAccount\Login members
    private const int KEEP_ALIVE_INTERVAL_SECONDS = 240;
    /// <summary>
    /// -1 until a create account or login reply supplies a session; IsReady and every report method
    /// depend on it.
    /// </summary>
    long sessionId = -1;
    /// <summary>
    /// -1 means no known account, which makes the flow call createAccount instead of login.
    /// </summary>
    int userId = -1;
    /// <summary>
    /// Set 30 seconds ahead by the retry handlers of createAccount and login; Update only acts on
    /// values above zero and resets the field to -1 before retrying.
    /// </summary>
    float loginNextAttemptTime = -1;
    private Action onUpdateRequired;
    private OnLoginResponseCallback loginCallback;

    private const string baseUrl = "https://backoffice.example/games/";
    /// <summary>
    /// PlayerPrefs key under which the user id survives between launches.
    /// </summary>
    private const string USER_ID_FIELD_NAME = "SC_userId";

    public static ServerComm Instance {
        get {
            return instance;
        }
    }

    // Public

    public void Init(SNType.SNTypeEnum snType, string mobileDeviceId, ClientType.ClientTypeEnum clientType, string languageCode, Action onUpdateRequired = null, OnLoginResponseCallback loginCallback = null) {
        // Writes into the existing SNType and ClientType objects rather than replacing them, so
        // later requests pick up these values.
        this.snType.snType = snType;
        this.mobileDeviceId = mobileDeviceId;
        this.clientType.clientType = clientType;
        this.languageCode = languageCode;
        this.onUpdateRequired = onUpdateRequired;
        this.loginCallback = loginCallback;

        // Uses cs, which Awake creates, so Init must be called after this component has awoken.
        getGameServer();
    }

    // Awake

    void Awake() {
        // Keeps exactly one instance alive; a second copy, for example from reloading a scene that
        // contains it, is destroyed along with its GameObject.
        if (null != instance && this != instance) {
            log("Duplicate ServerComm instance! destroying it...");
            DestroyImmediate(this.gameObject);
            return;
        }

        instance = this;
        // Keeps the object, and so the socket and session, alive across scene loads.
        DontDestroyOnLoad(this.gameObject);

        // Returns -1 on first launch or after a failed login has cleared the key.
        userId = PlayerPrefs.GetInt(USER_ID_FIELD_NAME, -1);

        Debug.Log("cs = new ClientSocket");
        // The first socket targets the main server, which only answers the game server lookup.
        cs = new ClientSocket(mainServerIp, mainServerPort, verboseSocket, onSessionExpired);

    }

    // Update is called once per frame
    void Update() {
        // Repeats the lookup when no address is known and the scheduled time has passed. For
        // example, Init at t=5 schedules t=305, and a missing reply causes a new request on the
        // first frame after that. The early return skips keep-alive, login retries and message
        // handling for that frame.
        if (string.Empty == gameServerIp && getGameServerNextAttemptTime != -1 && getGameServerNextAttemptTime < Time.time) {
            getGameServer();
            return;
        }

        // Sends a keep-alive once 240 seconds pass without network traffic. If the last event was
        // at t=100, the first frame at or after t=340 sends one. A last event time of zero or less
        // never triggers it.
        if (IsReady() && cs.GetLastNetworkEventTime() > 0 && Time.time - cs.GetLastNetworkEventTime() >= KEEP_ALIVE_INTERVAL_SECONDS) {
            sendKeepAlive();
        }

        // The time is reset to -1 before the call, so each scheduled retry runs once; the chosen
        // request depends on whether a user id is known.
        if (loginNextAttemptTime > 0 && loginNextAttemptTime < Time.time) {
            loginNextAttemptTime = -1;
            if (userId == -1) {
                createAccount();
            }
            else {
                login();
            }
        }

        // Reply handlers passed to SendMessage are expected to run from here, on the main thread
        // during Update.
        cs.HandlePendingIncomingMessages();
    }

    public bool IsReady() {
        return (-1 != sessionId);
    }

    /// <summary>
    /// Links a social network identity to the current user. On success the server may hand back a
    /// different user id, which replaces the current one and is saved. The session id is left
    /// unchanged.
    /// </summary>
    public bool OnUserSNConnect(SNType.SNTypeEnum snType, string snUserId, OnUserSNConnectCallback callback = null) {
        if (IsReady()) {
            cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_USER_SN_CONNECT_REQUEST,
            new UserSNConnectRequest() {
                userId = this.userId,
                sessionId = this.sessionId,
                connectedSNType = new SNType() { snType = snType },
                connectedSNUserId = snUserId
            },
            (ProtocolMessagesIds.ProtocolMessagesIdsEnum serviceId, MemoryStream ms) => {
                UserSNConnectResponse connectResponse = ProtoBuf.Serializer.Deserialize<UserSNConnectResponse>(ms);
                if (connectResponse.success && connectResponse.loginResponse != null) {
                    log("UserSNConnectRequest, new user id:" + connectResponse.loginResponse.userId);
                    userId = connectResponse.loginResponse.userId;
                    PlayerPrefs.SetInt(USER_ID_FIELD_NAME, userId);
                } else {
                    log("UserSNConnectRequest failed.");
                }

                // The callback gets zero stats whenever the response has no login data, whether or
                // not it reports success.
                if (callback != null)
                {
                    if (connectResponse.loginResponse != null)
                    {
                        callback(connectResponse.success, connectResponse.loginResponse.level, connectResponse.loginResponse.score,
                            connectResponse.loginResponse.lives, connectResponse.loginResponse.softCurrency, connectResponse.loginResponse.hardCurrency,
                            connectResponse.loginResponse.energy);
                    }
                    else
                    {
                        callback(connectResponse.success, 0, 0, 0, 0, 0, 0);
                    }
                }
            });
            // True only means the request was handed to the socket; the outcome arrives later
            // through the callback.
            return true;
        }

        return false;
    }

    public bool OnUserSNDisconnect()
    {
        if (IsReady()) {
            cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_USER_SN_DISCONNECT_REQUEST,
                new UserSNDisconnectRequest() {
                    userId = this.userId,
                    sessionId = this.sessionId,
                });
            return true;
        }

        return false;
    }

    /// <summary>
    /// Like the other fire-and-forget reports below, no reply handler is passed, so nothing
    /// confirms delivery to the caller.
    /// </summary>
    public bool OnUserActive() {
        if (IsReady()) {
            cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_USER_ACTIVE_REQUEST,
                new UserActiveRequest() {
                    userId = this.userId,
                    sessionId = this.sessionId,
                });
            return true;
        }

        return false;
    }

    /// <summary>
    /// durationSeconds is sent in the request's duration field.
    /// </summary>
    public bool OnLevelEnd(int levelId, bool won, int movesLeft, int durationSeconds) {
        if (IsReady()) {
            cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_LEVEL_END_REQUEST,
                new LevelEndRequest() {
                    userId = this.userId,
                    sessionId = this.sessionId,
                    levelId = levelId,
                    won = won,
                    movesLeft = movesLeft,
                    duration = durationSeconds
                });

            return true;
        }

        return false;
    }

    /// <summary>
    /// Reports a purchase without checking any receipt; OnItemPurchasedWithValidation is the
    /// receipt-checked path over HTTP.
    /// </summary>
    public bool OnItemPurchased(string itemName, float itemPrice, int levelId, bool hardCurrency, int coinsAfterBuy) {
        if (IsReady()) {
            cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_ITEM_PURCHASED_REQUEST,
                new ItemPurchasedRequest() {
                    userId = this.userId,
                    sessionId = this.sessionId,
                    itemName = itemName,
                    itemPrice = itemPrice,
                    levelId = levelId,
                    hardCurrency = hardCurrency,
                    coinsAfterBuy = coinsAfterBuy
            });

            return true;
        }

        return false;
    }

    public bool OnItemUsed(string itemName, int levelId, int beforeUsingCount) {
        if (IsReady()) {
            cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_ITEM_USED_REQUEST,
                new ItemUsedRequest() {
                    userId = this.userId,
                    sessionId = this.sessionId,
                    itemName = itemName,
                    levelId = levelId,
                    beforeUsingCount = beforeUsingCount
                });

            return true;
        }

        return false;
    }

    /// <summary>
    /// Sends the push notification token together with the type given by the caller.
    /// </summary>
    public bool SetUserPnToken(SetUserPnTokenRequest.PnType pnType, string pnToken) {
        if (IsReady()) {
            cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_SET_USER_PN_TOKEN_REQUEST,
                new SetUserPnTokenRequest() {
                    userId = this.userId,
                    sessionId = this.sessionId,
                    pnType = pnType,
                    pnToken = pnToken
            });

            return true;
        }

        return false;
    }

    /// <summary>
    /// Every profile and stat field is sent on each call, together with the user and session ids.
    /// </summary>
    public bool UpdateUserInfo(string imageUrl, string name, string email, int score, int lives, int softCurrency, int hardCurrency, int energy) {
        if (IsReady()) {
            cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_UPDATE_USER_INFO_REQUEST,
                new UpdateUserInfoRequest() {
                    userId = this.userId,
                    sessionId = this.sessionId,
                    imageUrl = imageUrl,
                    name = name,
                    email = email,
                    score = score,
                    lives = lives,
                    softCurrency = softCurrency,
                    hardCurrency = hardCurrency,
                    energy = energy
                });

            return true;
        }

        return false;
    }

    /// <summary>
    /// type carries the bonus category and amount its size, with a free text description.
    /// </summary>
    public bool InsertUserBonus(InsertUserBonusRequest.BonusType bonusType, int amount, string description) {
        if (IsReady()) {
            cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_INSERT_USER_BONUS_REQUEST,
                new InsertUserBonusRequest() {
                    userId = this.userId,
                    sessionId = this.sessionId,
                    type = bonusType,
                    amount = amount,
                    description = description
                });

            return true;
        }

        return false;
    }

    public bool InsertUserCheat(string description) {
        if (IsReady()) {
            cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_INSERT_USER_CHEAT_REQUEST,
                new InsertUserCheatRequest() {
                    userId = this.userId,
                    sessionId = this.sessionId,
                    description = description
                });

            return true;
        }

        return false;
    }

    public bool OnQuestCompleted(string questId) {
        if (IsReady()) {
            cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_ON_QUEST_COMPLETED_REQUEST,
                new OnQuestCompletedRequest() {
                    userId = this.userId,
                    sessionId = this.sessionId,
                    questId = questId
                });
                return true;
        }

        return false;
    }

    /// <summary>
    /// The time values and coins spent are passed through unchanged from the caller.
    /// </summary>
    public bool OnBuildUpSpeed(string questId, int timeTotal, int timeWhenSpeedUpHappened, int coinsSpent) {
        if (IsReady()) {
            cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_ON_BUILD_UP_SPEED_REQUEST,
                new OnBuildUpSpeedRequest() {
                    userId = this.userId,
                    sessionId = this.sessionId,
                    questId = questId,
                    timeTotal = timeTotal,
                    timeWhenSpeedUpHappened = timeWhenSpeedUpHappened,
                    coinsSpent = coinsSpent
                });
                return true;
        }

        return false;
    }

    public bool OnUserRateApp() {
        if (IsReady()) {
            cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_ON_USER_RATE_APP_REQUEST,
                new OnUserRateAppRequest() {
                    userId = this.userId,
                    sessionId = this.sessionId,
                });
            return true;
        }

        return false;
    }

    public bool OnUserInviteFriends() {
        if (IsReady()) {
            cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_ON_USER_INVITE_FRIENDS_REQUEST,
                new OnUserInviteFriendsRequest() {
                    userId = this.userId,
                    sessionId = this.sessionId,
                });
            return true;
        }

        return false;
    }

    /// <summary>
    /// isSend tells the server whether the lives action was a send.
    /// </summary>
    public bool OnUserLivesAction(bool isSend, int amount) {
        if (IsReady()) {
            cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_ON_USER_LIVES_ACTION_REQUEST,
                new OnUserLivesActionRequest() {
                    userId = this.userId,
                    sessionId = this.sessionId,
                    isSend = isSend,
                    amount = amount
                });
            return true;
        }

        return false;
    }

    public bool OnUserLivesReaction() {
        if (IsReady()) {
            cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_ON_USER_LIVES_REACTION_REQUEST,
                new OnUserLivesReactionRequest() {
                    userId = this.userId,
                    sessionId = this.sessionId,
                });
            return true;
        }

        return false;
    }

    public bool OnBuildingCustomized(string buildingId, string skinId) {
        if (IsReady()) {
            cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_ON_BUILDING_CUSTOMIZED_REQUEST,
                new OnBuildingCustomizedRequest() {
                    userId = this.userId,
                    sessionId = this.sessionId,
                    buildingId = buildingId,
                    skinId = skinId
                });
            return true;
        }

        return false;
    }

    /// <summary>
    /// pushType and pushMessageId are forwarded as given.
    /// </summary>
    public bool OnPnReaction(bool pushTriggered, int pushType, int pushMessageId) {
        if (IsReady()) {
            cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_ON_PN_REACTION_REQUEST,
                new OnPnReactionRequest() {
                    userId = this.userId,
                    sessionId = this.sessionId,
                    pushTriggered = pushTriggered,
                    pushType = pushType,
                    pushMessageId = pushMessageId
                });
            return true;
        }

        return false;
    }

    public delegate void OnItemPurchasedWithValidationCallback(bool success, string error);

    /// <summary>
    /// Requires a session even though the check runs over HTTP. Only the iOS path starts the
    /// coroutine; true means the post was started, and the result comes through callback.
    /// </summary>
    public bool OnItemPurchasedWithValidation(bool isIOS, bool testing, string receipt, string itemName, float itemPrice, int levelId, OnItemPurchasedWithValidationCallback callback) {
        if (IsReady()) {

            if (false==isIOS) {
                log("OnItemPurchasedWithValidation with Android not supported yet!");
                return false;
            }

            StartCoroutine(sendItemPurchasedWithValidation(isIOS, testing,
                    receipt, itemName, itemPrice, levelId, callback));

            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds a form with the user id, receipt and item details, posts it to the game's validation
    /// script and reports the result to callback once the response arrives.
    /// </summary>
    private IEnumerator sendItemPurchasedWithValidation(bool isIOS, bool testing, string receipt, string itemName, float itemPrice, int levelId, OnItemPurchasedWithValidationCallback callback) {
        WWWForm form = new WWWForm();
        form.AddField("user_id", userId);
        form.AddField("receipt", receipt);
        // The flag is sent as 1 or 0.
        form.AddField("testing", (true==testing) ? 1 : 0);
        form.AddField("item_name", itemName);
        form.AddField("item_price", itemPrice.ToString());
        form.AddField("level_id", levelId);

        // The URL is the base address, then the game id as a path segment, then a script chosen by
        // platform.
        string requestUrl = baseUrl + gameId + "/";
        if (isIOS) {
            requestUrl += "item_purchased_ios.php";
        }
        else {
            requestUrl += "item_purchased_android.php";
        }

        // Passing form data makes WWW send a POST; yielding the WWW suspends the coroutine until
        // the response is complete.
        using (WWW www = new WWW(requestUrl, form.data)) {
        yield return www;

        // Success needs the body to match this exact text. Any other body, including the same JSON
        // with added spaces, is passed to callback as the error string.
        if ("{\"success\":1}" == www.text) {
            callback(true, string.Empty);
        }
        else {
            callback(false, www.text);
        }
        }
    }

    //==============================================================================================
    // Internal

    void getGameServer() {
        // The retry time is set before sending, so a reply that never arrives still leads to a new
        // lookup 300 seconds later.
        getGameServerNextAttemptTime = Time.time + GET_GAME_SERVER_INTERVAL_SECONDS;

        cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_GET_GAME_SERVER_INFO_REQUEST,
            new GetGameServerInfoRequest() {
                gameId = this.gameId,
                clientVersion = this.clientVersion,
                secretKey = this.secretKey
        },
            (ProtocolMessagesIds.ProtocolMessagesIdsEnum serviceId, MemoryStream ms) => {
                GetGameServerInfoResponse gameServiceResponse = ProtoBuf.Serializer.Deserialize<GetGameServerInfoResponse>(ms);
                // On an update-required reply the address stays empty and the retry time stays
                // set, so Update keeps repeating the lookup every 300 seconds.
                if (gameServiceResponse.updateRequired) {
                    log("GetGameServerInfoResponse: Update required.");
                    if (null != onUpdateRequired) {
                        onUpdateRequired();
                    }
                } else {
                    log("GetGameServerInfoResponse: " + gameServiceResponse.ip + ":" + gameServiceResponse.port);

                    gameServerIp = gameServiceResponse.ip;
                    gameServerPort = gameServiceResponse.port;

                    // Clearing the retry time together with setting the address stops the retry
                    // check in Update.
                    getGameServerNextAttemptTime = -1;

                    // From here on, every request, including create account and login, goes to the
                    // game server.
                    cs.Disconnect();
                    cs = new ClientSocket(gameServerIp, gameServerPort, verboseSocket, onSessionExpired);
                    Debug.Log("cs = new ClientSocket");

                    // A stored user id leads to login; without one a new account is created.
                    if (userId == -1) {
                        createAccount();
                    }
                    else {
                        login();
                    }

                }
            });

    }




    /// <summary>
    /// Registers using the mobile device id as the social network user id, and also sends the
    /// language code, which login does not send.
    /// </summary>
    void createAccount() {
        cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_CREATE_ACCOUNT_REQUEST,
             new CreateAccountRequest() {
                 snType = this.snType,
                 snUserId = this.mobileDeviceId,
                 clientType = this.clientType,
                 clientVersion = this.clientVersion,
                langCode = this.languageCode
            },
            (ProtocolMessagesIds.ProtocolMessagesIdsEnum serviceId, MemoryStream ms) => {
                CreateAccountResponse account = ProtoBuf.Serializer.Deserialize<CreateAccountResponse>(ms);
                // Success is judged only by the presence of login data; in that case user and
                // session ids are taken from it and the user id is saved for later launches.
                if (null != account.loginResponse) {
                    log("CreateAccountResponse: " + account.loginResponse.userId + ", " + account.loginResponse.sessionId);
                    userId = account.loginResponse.userId;
                    sessionId = account.loginResponse.sessionId;
                    PlayerPrefs.SetInt(USER_ID_FIELD_NAME, userId);

                    if (null != loginCallback) {
                        loginCallback(true, account.loginResponse.level, account.loginResponse.score,
                            account.loginResponse.lives, account.loginResponse.softCurrency,
                            account.loginResponse.hardCurrency, account.loginResponse.energy);
                    }
                } else {
                    log("CreateAccountResponse failed: " + account.error);

                    if (null != loginCallback) {
                        loginCallback(false, 0, 0, 0, 0, 0, 0);
                    }
                }
            },
            () => {
                // Second handler given to the socket: it schedules one more attempt 30 seconds
                // from now, which Update carries out by choosing createAccount or login.
                loginNextAttemptTime = Time.time + 30.0f;
            });

    }

    /// <summary>
    /// Logs in with the same device identity used to create the account.
    /// </summary>
    void login() {
        cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_LOGIN_REQUEST,
             new LoginRequest() {
                 snType = this.snType,
                 snUserId = this.mobileDeviceId,
                 clientType = this.clientType,
                 clientVersion = this.clientVersion
            },
            (ProtocolMessagesIds.ProtocolMessagesIdsEnum serviceId, MemoryStream ms) => {
                LoginResponse login = ProtoBuf.Serializer.Deserialize<LoginResponse>(ms);
                // Both ids must differ from -1 for the login to count.
                if (login.userId != -1 && login.sessionId != -1) {
                    log("LoginResponse: " + login.userId + ", " + login.sessionId);
                    userId = login.userId;
                    sessionId = login.sessionId;

                    if (null != loginCallback) {
                        loginCallback(true, login.level, login.score, login.lives, login.softCurrency,
                            login.hardCurrency, login.energy);
                    }
                } else {
                    log("LoginResponse failed.");

                    // Clears only the stored id, so the next launch creates a new account; the
                    // userId field keeps its value for this run.
                    PlayerPrefs.SetInt(USER_ID_FIELD_NAME, -1);

                    if (null != loginCallback) {
                        loginCallback(false, 0, 0, 0, 0, 0, 0);
                    }
                }
            },
            () => {
                loginNextAttemptTime = Time.time + 30.0f;
            });
    }

    /// <summary>
    /// Handed to every ClientSocket at construction. It sends a new login with the same identity
    /// and refreshes the ids on success. It does not call loginCallback and schedules no retry.
    /// </summary>
    void onSessionExpired() {
        log("onSessionExpired");
        cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_LOGIN_REQUEST,
            new LoginRequest() {
                snType = this.snType,
                snUserId = this.mobileDeviceId,
                clientType = this.clientType,
                clientVersion = this.clientVersion
        },
            (ProtocolMessagesIds.ProtocolMessagesIdsEnum serviceId, MemoryStream ms) => {
                LoginResponse login = ProtoBuf.Serializer.Deserialize<LoginResponse>(ms);
                if (login.userId != -1 && login.sessionId != -1) {
                    log("Relogin: " + login.userId + ", " + login.sessionId);
                    userId = login.userId;
                    sessionId = login.sessionId;
                } else {
                    log("Relogin failed.");
                }
            },
            null, true);

    }

    /// <summary>
    /// Called from Update; the IsReady check repeats the one in Update so a direct call without a
    /// session sends nothing.
    /// </summary>
    void sendKeepAlive() {
        if (IsReady()) {
            log("Send KeepAlive");
            cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_KEEP_ALIVE_REQUEST,
                new KeepAliveRequest() {
                    userId = this.userId,
                    sessionId = this.sessionId
            });
        }
    }

    /// <summary>
    /// The logout is sent only with a live session, but the socket is disconnected in every case.
    /// </summary>
    void OnApplicationQuit() {

        if (IsReady()) {
            log("Send Logout");
            cs.SendMessage((ProtocolMessagesIds.ProtocolMessagesIdsEnum)ProtocolMessagesIds.ProtocolMessagesIdsEnum.PROTMSGID_LOGOUT_REQUEST,
                new LogoutRequest() {
                    userId = this.userId,
                    sessionId = this.sessionId
            });
        }

        cs.Disconnect();
    }

    /// <summary>
    /// Adds a local timestamp to each message; nothing is printed unless verbose is set.
    /// </summary>
    void log(string log) {
        if (verbose) {
            Debug.Log("ServerComm (" + System.DateTime.Now.ToString() + "): " + log);
        }
    }

    /// <summary>
    /// Both callbacks report success plus the player's stats, and receive zeros for every stat on
    /// failure.
    /// </summary>
    public delegate void OnLoginResponseCallback(bool success, int level, int score, int lives, int softCurrency, int hardCurrency, int energy);
    public delegate void OnUserSNConnectCallback(bool success, int level, int score, int lives, int softCurrency, int hardCurrency, int energy);

}
