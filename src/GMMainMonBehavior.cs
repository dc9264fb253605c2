/*
 * Keeps one connection object alive across scene loads and exposes it as a static instance. Awake
 * registers the instance and lets the app keep running in the background. Connection builds the
 * Client, resolves ServerIP and starts it. Update then pumps the client's message queue every
 * frame, and ExecuteRequest runs each request as a coroutine on this object. OnDestroy closes the
 * socket and clears the static instance.
 */
using UnityEngine;
using System.Net;

public class GMMainMonBehavior : MonoBehaviour
{
    private static GMMainMonBehavior mInstance;

    public string ServerIP = "192.168.0.4";
    public int ServerPort = 2059;
    public string AppSecret = "YOUR_APP_SECRET";

    public static GMMainMonBehavior instance
    {
        get
        {
            return mInstance;
        }
    }

    void Awake()
    {
        Application.runInBackground = true;

        mInstance = this;
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        if (mClient != null)
        {
            mClient.ApplictionQuitCloseWebSocket();
        }

        mClient = null;
        mInstance = null;
    }

    Client mClient = null;

    public Client WSClient
    {
        get { return mClient; }
    }

    // Use this for initialization
    void Start()
    {
    }

    public void Connection()
    {
        mClient = new Client();
        mClient.SetAppSecret(AppSecret);
        mClient.SetServerPort(ServerPort);
        // Dns.GetHostAddresses accepts a name or a literal IP and throws if it can't resolve it.
        // If it returns no addresses, no server IP is set before StartServer.
        IPAddress[] address = Dns.GetHostAddresses(ServerIP);
        
        if (address.Length > 0)
            mClient.SetServerIP(address[0].ToString());
        
        mClient.StartServer();
    }

    // Update is called once per frame
    void Update()
    {
        if (mClient != null)
        {
            // Messages are handled only while this runs, so responses arrive on the main thread
            // once per frame.
            mClient.UpdateMessageQueue();
        }
    }

    public void ExecuteRequest(Request request, Client.OnResponse callback)
    {
        // Connection must have run first; until then mClient is null.
        StartCoroutine(mClient.Execute(request, callback, false));
    }

}
