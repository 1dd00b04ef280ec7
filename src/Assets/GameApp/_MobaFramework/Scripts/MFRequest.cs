/*
 * Runs one server call per component as a coroutine. StartRequest calls SendRequestInternal, which
 * builds a POST with createWWW, waits for it, and parses the reply in ValidateJSON into a fresh
 * MFRequestData whose errorType flags build up through AddErrorType. While an attempt is Prepared
 * or Connecting, Update counts its time and aborts it after 60 seconds, marking an Http error that
 * the retry loop in StartRequest then sees. After the retries, DefaultErrorReaction may raise
 * OnError, and OnReactionByResponse reports the result. Static state holds the base URL, the
 * long-polling URL derived from it and a one-time framework registration, and the URL getters can
 * start setup again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Obnedor;
using MiniJSON;

/// -[MobaFramework簡易説明書]-
/// 
/// リクエストの流れ
/// MFRequest.cs
/// １、リクエスト作成
/// ２、作成したリクエストを送る
/// ３、リクエストを受け取る
/// ４、MFRequestに格納する
/// 
/// ○の番号に示す通りにMobaFrameworkを使用するだけで、
/// MobaFramework内部で、サーバーとの接続、不正なリクエストの回避、エラーハンドリング等を行うフレームワークです。
/// 
public class MFRequest : MonoBehaviour
{
    /// <summary>
    /// Raised from ValidateJSON with every reply that parses to a JSON object, before validity is
    /// decided, so handlers also see replies that are later marked invalid.
    /// </summary>
    public static event OnRequestHook onRequestHook = null;
    public delegate void OnRequestHook(Dictionary<string, object> json);

    /// <summary>
    /// Raised at most once per StartRequest, by DefaultErrorReaction, when any of its seven checked
    /// flags is still set after masking with ignoreAutoReactionErrorType.
    /// </summary>
    public static event System.Action<MFRequest> OnError;
    /// <summary>
    /// Raised at the end of StartRequest on success and on every failure that lacks InvalidJSON. A
    /// non-2xx response code sets state Error without adding a flag, so errorType alone can read
    /// None on a failed call.
    /// </summary>
    public static event System.Action<MFRequest> OnReactionByResponse;
    /// <summary>サーバへの接続がおこなわれているか否か</summary>
    public static bool isConnected
    {
        get
        {
            // Reads the BaseURL getter, which can start setup again when no URL is known, so
            // checking the connection may itself trigger setup.
            if (string.IsNullOrEmpty(BaseURL))
            {
                return false;
            }
            return true;
        }
        private set { }
    }
    /// <summary>
    /// Used here only as the minimum gap, in seconds, between BaseURL setup retries; request
    /// timeouts use TimeOutNormal and TimeOutLongPoll.
    /// </summary>
    public const float DefaultTimeOutSeconds = 10f;

    /// <summary>
    /// Chooses the host: Normal uses BaseURL, and any other mode uses the port-8080
    /// LongPollingBaseURL.
    /// </summary>
    public enum ConnectionMode
    {
        Normal,
        LongPolling,
    }

    /// <summary>
    /// Non until the first attempt. Each attempt then goes Prepared, Connecting, and ends in
    /// Recived or Error, or in Aborted through AbortRequest.
    /// </summary>
    public enum State
    {
        Non,
        Prepared,
        Connecting,
        Recived,
        Aborted,
        Error,
    }

    /// <summary>
    /// An app_version_result equal to this makes SendRequestInternal flag AppVersion.
    /// </summary>
    const string ResponseNG = "ng";
    const string ResponseOK = "ok";
    const string MaintenanceKey = "maintenance";
    const string AppSystemLockResultKey = "system";
    const string AppVersionResultKey = "app_version_result";
    const string ResourceVersionResultKey = "app_resource_result";
    const string ResponseKey = "response";
    const string RequestKey = "request";
    const string DataKey = "data";

    /// <summary>
    /// Counts retries after the first send, so StartRequest sends at most six times. A NotConnect
    /// caused by a missing base URL jumps straight to this limit.
    /// </summary>
    const int MaxRetryCount = 5;

    const float RetryWait = 0.5f;

    /// <summary>
    /// Both modes use 60 seconds, measured per attempt because connectionTime resets on entering
    /// Prepared.
    /// </summary>
    const float TimeOutNormal = 60f;
    const float TimeOutLongPoll = 60f;

    /// <summary>
    /// Each starts with '&amp;', so createCommonParm can be appended directly after the f= value.
    /// </summary>
    const string app_ver_parm = "&current_appversion=";
    const string res_ver_parm = "&current_resource_version=";
    const string platform_parm = "&platform_id=";

    //--------debug
    public static List<string> debugLogSkipCode = new List<string>();

    /// <summary>
    /// Set once Init has registered both framework sites; later Init calls then do nothing.
    /// </summary>
    static bool isNetworkInitialized = false;

    /// <summary>
    /// Stays empty until the setter receives a non-empty value; the setter never clears it.
    /// </summary>
    static string _BaseURL = string.Empty;

    /// <summary>apiサーバーのURL // サーバーテストのときにURLを設定する</summary>
    public static string BaseURL
    {
        get
        {
            DeviceConsole.Log("-OZ-:get BaseURL (now " + _BaseURL + " )");

            // When no URL is known and more than DefaultTimeOutSeconds of frame time has built up,
            // the interval resets and setup runs again. For example, at 10.4 the setup runs, and
            // reads during roughly the next 10 seconds just return empty.
            if (string.IsNullOrEmpty(_BaseURL) && _BaseURLGetInterval > DefaultTimeOutSeconds)
            {
                _BaseURLGetInterval = 0;
                DeviceConsole.Log("-OZ-:get BaseURL init +++++++++++++++++++");
                // Requires CommonManager to hold a MobaFrameWorkConnection option manager; its
                // init can set BaseURL back through this property's setter.
                MobaFrameWorkConnection con = CommonManager.GetInstance().GetOptionManager<MobaFrameWorkConnection>();
                con.init();

                Init();
            }

            return _BaseURL;
        }
        set
        {
            DeviceConsole.Log("set BaseURL " + value + " ------------------------------------");

            // Null or empty values are ignored, so a failed lookup cannot erase a URL that is
            // already known.
            if (!string.IsNullOrEmpty(value))
                _BaseURL = value;
        }
    }

    /// <summary>
    /// Fixed host that MobaFrameWorkConnection extends with /server.php for MobaFramework.Setup;
    /// assignments to this property are discarded.
    /// </summary>
    public static string ServerPhpURL
    {
        get
        {
            string hostingServer = string.Empty;

            hostingServer = "http://www.server.example/orepri";

            DeviceConsole.Log("get ServerPhpURL " + hostingServer);
            return hostingServer;
        }
        set { }
    }

    /// <summary>
    /// Static, and advanced by every MFRequest's Update, so several live components make it grow
    /// faster than real time.
    /// </summary>
    static float _BaseURLGetInterval = 0f;

    static string _LongPollingBaseURL = null;
    public static string LongPollingBaseURL
    {
        get
        {
            // The value is cached once it is non-empty; an empty result from the unconnected state
            // is computed again on the next read.
            if (string.IsNullOrEmpty(_LongPollingBaseURL))
            {
                string longPollingURL = string.Empty;

                if (!MFRequest.isConnected)
                {
                    longPollingURL = string.Empty;
                }
                else
                {
                    string[] array = BaseURL.Substring("http://".Length).Split('/');
                    longPollingURL = "http://" + array[0] + ":" + "8080";

                    for (int i = 1; i < array.Length; i++)
                    {
                        longPollingURL += "/" + array[i];
                    }
                }
                _LongPollingBaseURL = longPollingURL;
            }
            return _LongPollingBaseURL;
        }
    }

    /// <summary>
    /// Registers both URLs as framework sites the first time setup succeeds and a base URL is
    /// known; reading LongPollingBaseURL here also fills its cache.
    /// </summary>
    static void Init()
    {
        if (!isNetworkInitialized && MobaFramework.SetupBaseHostpath() && MFRequest.isConnected)
        {
            MobaFramework.AddFrameworkSite(MFRequest.BaseURL);
            MobaFramework.AddFrameworkSite(MFRequest.LongPollingBaseURL);
            isNetworkInitialized = true;
        }
    }

    public WWW www { get; private set; }
    public MFRequestData requestData { get; private set; }

    public State state { get; private set; }

    public float connectionTime { get; private set; }

    public int retryCount { get; private set; }

    public ConnectionMode connectionMode { get; private set; }

    /// <summary>
    /// These flags are masked out only when DefaultErrorReaction decides whether to raise OnError;
    /// they remain in requestData.errorType.
    /// </summary>
    public MFRequestErrorType ignoreAutoReactionErrorType = MFRequestErrorType.None;

    /// <summary>
    /// When false, StartRequest makes a single attempt even on a retryable error.
    /// </summary>
    public bool isAutoRetry = true;

    void Awake()
    {
        // Each new component retries the one-time registration in case it has not happened yet.
        Init();
        state = State.Non;
    }

    void Update()
    {
        // Advances the static BaseURL retry timer every frame, even when this component is idle.
        _BaseURLGetInterval += Time.deltaTime;

        // Only an attempt in flight is timed; Prepared is included so the clock runs from the
        // start of SendRequestInternal.
        if (state == State.Connecting || state == State.Prepared)
        {
            connectionTime += Time.deltaTime;

            float timeOutSeconds;
            switch (connectionMode)
            {
                case ConnectionMode.Normal:
                    timeOutSeconds = TimeOutNormal;
                    break;
                case ConnectionMode.LongPolling:
                    timeOutSeconds = TimeOutLongPoll;
                    break;
                default:
                    timeOutSeconds = TimeOutLongPoll;
                    break;
            }

            // Aborts first, so the waiting SendRequestInternal finds state Aborted and exits when
            // it resumes. The added Http flag then makes StartRequest treat the timeout as
            // retryable.
            if (connectionTime > timeOutSeconds)
            {
                DeviceConsole.Log("-OZ-:TimeOut Request" + requestData.requestCode);
                AbortRequest();
                AddErrorType(MFRequestErrorType.Http);
            }
        }
    }

    ///  MFRequestを使用する場合のメイン処理です。
    ///　[request_code]サーバーに要求する処理(パネルの挿入等)を表す、コードIDを入力してください。
    ///   例：choiceの場合　mfRequest.StartRequest("story/choice", "&story_id="+omittedText, ConnectionMode.LongPolling);
    ///  通常は MFRequest.ConnectionMode.LongPollingを使ってください。
    public IEnumerator StartRequest(string request_code, string request_parm, ConnectionMode mode = ConnectionMode.Normal)
    {
        DeviceConsole.Log("-OZ-:MFRequest StartRequest");
        // The mode is stored for Update's timeout choice and reused by every retry; retryCount
        // restarts at zero on each call.
        this.connectionMode = mode;
        retryCount = 0;
        yield return StartCoroutine(SendRequestInternal(request_code, request_parm, mode));

        DeviceConsole.Log("-OZ-:MFRequest SendRequestInternal out");
        // Only SunServer, Http and NotConnect are retried. Each pass of the loop reads the
        // errorType of the latest attempt, because SendRequestInternal replaces requestData.
        if ((requestData.errorType & (MFRequestErrorType.SunServer | MFRequestErrorType.Http | MFRequestErrorType.NotConnect)) != 0)
        {
            DeviceConsole.Log("-OZ-:MFRequest autoRetry");
            while (isAutoRetry)
            {
                if ((requestData.errorType & MFRequestErrorType.SunServer) != 0)
                {
                    // SunServer is retried only while the code is missing or does not start with
                    // 5. isWait always returns false, so the MaxRetryCount cap applies.
                    if ((object)requestData.responseCode == null || requestData.responseCode.canResend)
                    {
                        if (retryCount < MaxRetryCount || ((object)requestData.responseCode != null && requestData.responseCode.isWait))
                        {
                            // Pauses half a second between attempts; five failed retries add 2.5
                            // seconds of waiting.
                            yield return new WaitForSeconds(RetryWait);
                            retryCount++;
                            yield return StartCoroutine(SendRequestInternal(request_code, request_parm, mode));

                            DeviceConsole.Log("-OZ-:MFRequest SendRequestInternal out");
                        }
                        else
                        {
                            DeviceConsole.Log("-OZ-:MFRequest autoRetry out 1");
                            break;
                        }
                    }
                    else
                    {
                        DeviceConsole.Log("-OZ-:MFRequest autoRetry out 1");
                        break;
                    }
                }
                else if ((requestData.errorType & (MFRequestErrorType.Http | MFRequestErrorType.NotConnect)) != 0)
                {
                    // Transport failures and lost connectivity retry up to the same cap, with no
                    // response-code check.
                    if (retryCount < MaxRetryCount)
                    {
                        yield return new WaitForSeconds(RetryWait);
                        retryCount++;
                        yield return StartCoroutine(SendRequestInternal(request_code, request_parm, mode));
                        DeviceConsole.Log("-OZ-:MFRequest SendRequestInternal out");
                    }
                    else
                    {
                        DeviceConsole.Log("-OZ-:MFRequest autoRetry out 2");
                        break;
                    }
                }
                else
                {
                    // Reached when a retry succeeded or ended in an error that is not retryable.
                    DeviceConsole.Log("-OZ-:MFRequest autoRetry out 3");
                    break;
                }
            }
        }

        DeviceConsole.Log("-OZ-:MFRequest DefaultErrorReaction ...");
        // Runs once, after the retries, so OnError reflects only the final attempt.
        DefaultErrorReaction();

        // Replies flagged InvalidJSON skip OnReactionByResponse; they are reported only through
        // OnError, unless that flag is masked.
        if ((requestData.errorType & MFRequestErrorType.InvalidJSON) != MFRequestErrorType.InvalidJSON)
        {
            DeviceConsole.Log("-OZ-:MFRequest OnReactionByResponse ...");
            if (OnReactionByResponse != null)
                OnReactionByResponse(this);

        }
    }

    /// <summary>
    /// エラーを判定して、サーバーダウンのエラー等があったとき、強制的にエラーダイアログを開く処理をする。
    /// </summary>
    void DefaultErrorReaction()
    {
        MFRequestErrorType checkedErrorType;

        //gList "自己責任" 除外処理
        checkedErrorType = requestData.errorType & ~(ignoreAutoReactionErrorType);

        // Every branch raises OnError the same way, so the chain guarantees a single call even
        // when several flags are set. Abort alone raises nothing.
        if ((checkedErrorType & MFRequestErrorType.Maintenance) != 0)
        {
            if (OnError != null) OnError(this);
        }
        else if ((checkedErrorType & MFRequestErrorType.AppVersion) != 0)
        {
            if (OnError != null) OnError(this);
        }
        else if ((checkedErrorType & MFRequestErrorType.ResourceVersion) != 0)
        {
            if (OnError != null) OnError(this);
        }
        else if ((checkedErrorType & MFRequestErrorType.Http) != 0)
        {
            if (OnError != null) OnError(this);
        }
        else if ((checkedErrorType & MFRequestErrorType.SunServer) != 0)
        {
            if (OnError != null) OnError(this);
        }
        else if ((checkedErrorType & MFRequestErrorType.NotConnect) != 0)
        {
            if (OnError != null) OnError(this);
        }

        else if ((checkedErrorType & MFRequestErrorType.InvalidJSON) != 0)
        {
            if (OnError != null) OnError(this);
        }
    }

    /// <summary>サーバーにリクエストを送信し、返ってきたレスポンスから、サーバー側でのエラーがあるか等を判定する</summary>
    IEnumerator SendRequestInternal(string request_code, string request_parm, ConnectionMode mode)
    {
        // A fresh MFRequestData per attempt drops the flags and data of earlier attempts; entering
        // Prepared resets connectionTime.
        requestData = new MFRequestData();
        ChangeState(State.Prepared);

        DeviceConsole.Log("-OZ-:SendRequestInternal");

        // When the device is offline, NotConnect leaves retryCount unchanged, so StartRequest
        // retries up to the cap.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            AddErrorType(MFRequestErrorType.NotConnect);
            ChangeState(State.Error);
            DeviceConsole.Log("-OZ-:Network Not Connected");
            yield break;
        }

        if (!isConnected)
        {
            AddErrorType(MFRequestErrorType.NotConnect);
            ChangeState(State.Error);
            DeviceConsole.Log("-OZ-:Network can not Connect");
            // Forcing the cap makes StartRequest stop retrying this NotConnect at once.
            retryCount = MaxRetryCount;
            yield break;
        }

        DeviceConsole.Log("-OZ-:SendRequestInternal createWWW");
        // Request parameters travel only in the POST body; see createWWW.
        www = createWWW(request_code, request_parm, mode);

        // Codes listed in debugLogSkipCode keep their URL and response text out of the log.
        if (!debugLogSkipCode.Contains(request_code)) DeviceConsole.Log("-OZ-:Request : " + www.url);

        ChangeState(State.Connecting);
        yield return www;

        DeviceConsole.Log("-OZ-:SendRequestInternal createWWW out");
        // Set by AbortRequest, for example from Update's timeout. The flags were added there, so
        // nothing more is recorded.
        if (state == State.Aborted)
        {
            yield break;
        }

        if (!string.IsNullOrEmpty(www.error))
        {
            AddErrorType(MFRequestErrorType.Http);
            requestData.errorMessage = www.error;
            ChangeState(State.Error);
            DeviceConsole.Log("-OZ-:url : " + www.url + "error : " + www.error);
            yield break;
        }

        // A reply with no text counts as an Http error, so it is retried like a transport failure.
        if (string.IsNullOrEmpty(www.text))
        {
            AddErrorType(MFRequestErrorType.Http);
            requestData.errorMessage = "empty response";
            ChangeState(State.Error);
            DeviceConsole.Log("-OZ-:url : " + www.url + "error:empty response");
            yield break;
        }

        if (!debugLogSkipCode.Contains(request_code)) DeviceConsole.Log("-OZ-:Response[" + request_code + "]: " + www.text);

        DeviceConsole.Log("-OZ-:validate JSON");
        if (ValidateJSON(www.text))
        {
            // Maintenance takes precedence over the later checks and uses the server's maintenance
            // message as errorMessage.
            if (requestData.maintenanceMode != 0)
            {
                AddErrorType(MFRequestErrorType.Maintenance);
                this.requestData.errorMessage = this.requestData.maintenanceMessage;
                ChangeState(State.Error);
                DeviceConsole.Log("-OZ-:requestData.maintenanceMode");
                yield break;
            }

            if (requestData.appVersionResult == ResponseNG)
            {
                AddErrorType(MFRequestErrorType.AppVersion);
                // Appended, so any server message stored by ValidateJSON stays in front.
                requestData.errorMessage += "AppVersionError";
                ChangeState(State.Error);
                DeviceConsole.Log("-OZ-:requestData.appVersionResult == ResponseNG");
                yield break;
            }

            // A non-2xx code sets Error but adds no flag, so it is neither retried nor passed to
            // OnError. When data is a string, errorMessage becomes, for example, 4110:text.
            if (!requestData.responseCode.isSuccess)
            {
                if (requestData.data is string)
                {
                    requestData.errorMessage = string.Format("{0}:{1}", requestData.responseCode, requestData.data as string);
                }
                else if (string.IsNullOrEmpty(requestData.errorMessage))
                {
                    requestData.errorMessage = (string)requestData.responseCode;
                }
                ChangeState(State.Error);
                DeviceConsole.Log("-OZ-:!requestData.responseCode.isSuccess");
                yield break;
            }

            // Recived is set only when this attempt added no flag at all.
            if (requestData.errorType == MFRequestErrorType.None)
            {
                ChangeState(State.Recived);
                DeviceConsole.Log("-OZ-:requestData.errorType == MFRequestErrorType.Non");
            }
        }
        else
        {
            // Unparsable or incomplete JSON is also flagged SunServer, which makes it retryable in
            // StartRequest.
            AddErrorType(MFRequestErrorType.SunServer);
            ChangeState(State.Error);
            DeviceConsole.Log("-OZ-:Invalid JSON");
        }
    }

    /// <summary>サーバーへ送るリクエストを中止する</summary>
    public bool AbortRequest()
    {
        // Returns false and changes nothing when the download has already finished. Otherwise it
        // disposes the download and flags Abort, even when there is no www yet.
        if (www != null && www.isDone)
            return false;
        ChangeState(State.Aborted);
        if (www != null)
        {
            www.Dispose();
            www = null;
        }
        AddErrorType(MFRequestErrorType.Abort);
        return true;
    }

    /// <summary>レスポンスのJSONに値が欠損してないか</summary>
    bool ValidateJSON(string json_text)
    {
        bool isValid = true;

        Dictionary<string, object> json = null;
        try
        {
            // MiniJSON yields a dictionary only for a top-level object; an array or a scalar
            // leaves json null.
            json = Json.Deserialize(json_text) as Dictionary<string, object>;
        }
        catch (Exception)
        {
            // A parse failure adds only InvalidJSON here; the caller adds SunServer when this
            // returns false.
            requestData.errorMessage = "Invlid JSON : Parse Failed";
            AddErrorType(MFRequestErrorType.InvalidJSON);
            return false;
        }

        if (json == null)
        {
            DeviceConsole.Log("-OZ-:json == null");
            AddErrorType(MFRequestErrorType.SunServer);
            AddErrorType(MFRequestErrorType.InvalidJSON);
            return false;
        }

        if (json.ContainsKey(AppSystemLockResultKey))
        {
            // A value is stored only when it converts to zero or more; otherwise the default in
            // MFRequestData stays.
            int chackIntSystemAppLock = ObnedorTools.CheckToInt(json[AppSystemLockResultKey], -1);
            if (chackIntSystemAppLock >= 0) { requestData.AppSystemLockResult = chackIntSystemAppLock; }
        }

        if (json.ContainsKey(AppVersionResultKey))
        {
            requestData.appVersionResult = json[AppVersionResultKey] as string;
        }

        if (json.ContainsKey(ResourceVersionResultKey))
        {
            requestData.resourceVersionResult = json[ResourceVersionResultKey] as string;
        }

        // The request and response keys are both required; if either is missing the reply is
        // invalid unless a later step overrides it.
        if (json.ContainsKey(RequestKey))
        {
            requestData.requestCode = json[RequestKey] as string;
        }
        else
        {
            isValid = false;
        }

        if (json.ContainsKey(ResponseKey))
        {
            // A response value that is not a string becomes a code holding null.
            requestData.responseCode = new MFResponseCode(json[ResponseKey] as string);
        }
        else
        {
            isValid = false;
        }

        if (json.ContainsKey(DataKey))
        {
            requestData.data = json[DataKey];
        }

        // A top-level message replaces any errorMessage set so far.
        if (json.ContainsKey("message"))
        {
            requestData.errorMessage = json["message"] as string;
            DeviceConsole.Log("-OZ-:get message " + requestData.errorMessage);
        }
        else
        {
            DeviceConsole.Log("-OZ-:not get message");
        }

        // Uses MFResponseCode's string operator, which returns false for each code when
        // responseCode is null.
        if (requestData.responseCode == "5000" ||
            requestData.responseCode == "5001" ||
            requestData.responseCode == "5102" ||
            requestData.responseCode == "5103" ||
            requestData.responseCode == "5104" ||
            requestData.responseCode == "4110" ||
            requestData.responseCode == "4111" ||
            requestData.responseCode == "4114" ||
            requestData.responseCode == "4116")
        {
            requestData.needStopApp = true;
        }


        // Code 5103 forces maintenance mode and validity even when the request key was missing.
        if (requestData.responseCode == "5103")
        {
            requestData.maintenanceMode = 1;
            requestData.maintenanceMessage = string.Empty;
            isValid = true;
        }

        // A maintenance object overrides the mode and message and also marks the reply valid.
        if (json.ContainsKey(MaintenanceKey))
        {
            Dictionary<string, object> maintenanceData = json[MaintenanceKey] as Dictionary<string, object>;

            if (maintenanceData.ContainsKey("mode"))
                requestData.maintenanceMode = maintenanceData["mode"].ToInt();

            if (maintenanceData.ContainsKey("message"))
                requestData.maintenanceMessage = maintenanceData["message"].ToString();

            isValid = true;
        }
        

        // The hook runs before the invalid flag is added.
        if (onRequestHook != null) onRequestHook(json);
        
        if (!isValid)
        {
            requestData.errorMessage = "Invlid JSON";
            AddErrorType(MFRequestErrorType.InvalidJSON);
        }
        return isValid;
    }

    /// <summary>統信から取得したレスポンスの状態を登録する</summary>
    void ChangeState(State next_state)
    {
        // A repeated state is ignored, so a second Prepared in a row would not reset
        // connectionTime.
        if (next_state == state)
        {
            return;
        }
        state = next_state;

        if (state == State.Prepared)
        {
            connectionTime = 0;
        }
    }

    /// <summary>
    /// Each call adds a new component to go. Concurrent requests on one component would share its
    /// requestData, www and state.
    /// </summary>
    public static MFRequest AttachRequest(GameObject go)
    {
        var comp = go.AddComponent<MFRequest>();
        return comp;
    }

    void AddErrorType(MFRequestErrorType type)
    {
        // Flags only build up within an attempt; the fresh MFRequestData of the next attempt
        // clears them.
        requestData.errorType |= type;
    }

    public static WWW createWWW(string request_code, string parmString, ConnectionMode mode = 0)
    {
        // MobaFramework returns the headers as a JSON object, and they are passed to WWW as a
        // Hashtable; null headers mean none are sent.
        string headers = MobaFramework.MakeHeaders();
        WWW www = null;
        Hashtable hash = null;
        if (headers != null)
        {
            DeviceConsole.Log("-OZ-:MakeHeader");
            Dictionary<string, object> json = Json.Deserialize(headers) as Dictionary<string, object>;
            hash = new Hashtable(json);
        }

        // e.g "f=sys/login&name=test&password=1111&device_key="
        string postData = string.Format("f={0}{1}", request_code, parmString);

        var encodedPostData = System.Text.Encoding.UTF8.GetBytes(postData);


        DeviceConsole.Log("-OZ-:[post data] " + request_code);

        // The URL gets no caller parameters, so they appear only in the POST body next to f.
        parmString = string.Empty;

        www = new WWW(createURI(request_code, parmString, mode), encodedPostData, hash);

        return www;
    }

    /// <summary>ORE!通常用のURLを生成する</summary>
    public static string createURI(string request_code, string parmString, ConnectionMode mode = 0)
    {
        // For example, the code story/choice gives
        // BASE/index.php?f=story/choice&current_appversion=...&current_resource_version=...&platform_id=...
        if (mode == ConnectionMode.Normal)
        {
            return string.Format(
                "{0}/index.php?f={1}{2}{3}",
                BaseURL,
                request_code,
                parmString,
                createCommonParm());

        }
        else
        {
            return string.Format(
                "{0}/index.php?f={1}{2}{3}",
                LongPollingBaseURL,
                request_code,
                parmString,
                createCommonParm());

        }
    }

    /// <summary>ORE!通常用のURLを生成する</summary>
    public static string createURI(string request_code, string opensocial_id, string parmString, ConnectionMode mode = 0)
    {
        // Same as the other overload, with opensocial_viewer_id inserted after f.
        if (mode == ConnectionMode.Normal)
        {
            return string.Format(
                "{0}/index.php?f={1}&opensocial_viewer_id={2}{3}{4}",
                BaseURL,
                request_code,
                opensocial_id,
                parmString,
                createCommonParm());

        }
        else
        {
            return string.Format(
                "{0}/index.php?f={1}&opensocial_viewer_id={2}{3}{4}",
                LongPollingBaseURL,
                request_code,
                opensocial_id,
                parmString,
                createCommonParm());

        }
    }

    /// <summary>リクエストの共通URL部分</summary>
    static string createCommonParm()
    {
        // Appended to every URL; the values are read from ApplicationInfo at call time.
        return app_ver_parm + ApplicationInfo.AppVersion +
            res_ver_parm + ApplicationInfo.ResourceVersion +
            platform_parm + ApplicationInfo.PlatformID;
    }

}
