using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using LitJson;
using SuperSocket.ClientEngine;
using UnityEngine;
using WebSocket4Net;

/// <summary>
/// WebSocket connection to the game server. Requests go out as JSON text frames
/// {"id", "api", "params"}; replies {"id", "data", "error"} and pushes {"handler", "data", "error"}
/// arrive on the socket thread and wait in a queue until UpdateMessageQueue runs them on the main
/// thread.
/// </summary>
public class Client
{
    public delegate void OnResponse(string err, Response response);

    /// <summary>
    /// Push handler ids for chat, the PvP room and PvP combat, in this order from 0.
    /// </summary>
    public enum ESystemRequest
    {
        GetChatMsg,
        GetPvpRoom,
        GetPvpCombat
    }

    /// <summary>
    /// SmartInt has no public fields, so LitJson would write it as {}; it is written as its int
    /// value instead, and read back from a JSON int. This runs when the first Client is made, before
    /// any request writes JSON.
    /// </summary>
    static Client()
    {
        JsonMapper.RegisterExporter<SmartInt>((value, writer) => writer.Write((int)value));
        JsonMapper.RegisterImporter<int, SmartInt>(value => new SmartInt(value));
    }

    /// <summary>
    /// Kept when SetServerIP is not called, i.e. when the host's name gave no address.
    /// </summary>
    private string mServerIP = "127.0.0.1";
    private int mServerPort;

    private WebSocket mWebSocket;
    /// <summary>
    /// Set at the first open, so a later open is known to follow a drop.
    /// </summary>
    private bool mWasOpen = false;
    private int mSequence = 0;

    private Dictionary<int, OnResponse> mCallbacks = new Dictionary<int, OnResponse>();
    private Dictionary<int, List<OnResponse>> mHandlers = new Dictionary<int, List<OnResponse>>();
    /// <summary>
    /// Filled from the socket thread, emptied on the main thread; every use takes the lock.
    /// </summary>
    private Queue<Action> mMessages = new Queue<Action>();

    public WebSocketState state
    {
        get { return mWebSocket == null ? WebSocketState.None : mWebSocket.State; }
    }

    /// <summary>
    /// No request in the game or the staff tool carries a signature, so the secret is not used.
    /// </summary>
    public void SetAppSecret(string appSecret)
    {
    }

    public void SetServerPort(int port)
    {
        mServerPort = port;
    }

    public void SetServerIP(string ip)
    {
        mServerIP = ip;
    }

    /// <summary>
    /// Opens a new socket each time, so it also serves to reconnect after a close.
    /// </summary>
    public void StartServer()
    {
        WebSocket socket = new WebSocket("ws://" + mServerIP + ":" + mServerPort + "/");
        mWebSocket = socket;
        socket.Opened += (sender, e) => Enqueue(() => OnOpened(socket));
        socket.Closed += (sender, e) => Enqueue(() => OnClosed(socket));
        socket.Error += (sender, e) => Enqueue(() => Debug.Log("WebSocket error: " + e.Exception.Message));
        socket.MessageReceived += (sender, e) => Enqueue(() => OnMessage(e.Message));
        socket.Proxy = new Connector();
        socket.Open();
        // A connect that gets no answer at all would stay Connecting. Closing it raises Closed, so
        // a connect still pending after 10 seconds counts as failed.
        System.Threading.Tasks.Task.Delay(10000).ContinueWith(task =>
        {
            if (socket.State == WebSocketState.Connecting)
            {
                socket.Close();
            }
        });
    }

    /// <summary>
    /// Runs what arrived up to now. What a callback adds waits for the next call, and an exception
    /// leaves the rest queued.
    /// </summary>
    public void UpdateMessageQueue()
    {
        int count;
        lock (mMessages)
        {
            count = mMessages.Count;
        }
        while (count-- > 0)
        {
            Action message;
            lock (mMessages)
            {
                message = mMessages.Dequeue();
            }
            message();
        }
    }

    /// <summary>
    /// Called on every scene change: callbacks still waiting for a reply belong to the scene being
    /// left and are dropped. Push handlers stay registered.
    /// </summary>
    public void Reset()
    {
        mCallbacks.Clear();
    }

    /// <summary>
    /// Closes the socket for good: this close shows no notice and starts no reconnect.
    /// </summary>
    public void ApplictionQuitCloseWebSocket()
    {
        WebSocket socket = mWebSocket;
        mWebSocket = null;
        if (socket != null && (socket.State == WebSocketState.Open || socket.State == WebSocketState.Connecting))
        {
            socket.Close();
        }
    }

    /// <summary>
    /// Registering the same handler again for an id does nothing.
    /// </summary>
    public void RegisterHandler(int id, OnResponse handler)
    {
        List<OnResponse> handlers;
        if (!mHandlers.TryGetValue(id, out handlers))
        {
            handlers = new List<OnResponse>();
            mHandlers[id] = handlers;
        }
        if (!handlers.Contains(handler))
        {
            handlers.Add(handler);
        }
    }

    /// <summary>
    /// Removes an equal delegate; one that was never registered is ignored.
    /// </summary>
    public void UnRegisterHandler(int id, OnResponse handler)
    {
        List<OnResponse> handlers;
        if (mHandlers.TryGetValue(id, out handlers))
        {
            handlers.Remove(handler);
        }
    }

    /// <summary>
    /// Waits while the socket is still connecting, then sends the request. When the socket is not
    /// open the callback gets the error at the next UpdateMessageQueue. With wait the coroutine
    /// runs on until the reply has been handled.
    /// </summary>
    public IEnumerator Execute(Request request, OnResponse callback, bool wait)
    {
        while (state == WebSocketState.Connecting)
        {
            yield return null;
        }

        int id = ++mSequence;
        mCallbacks[id] = callback;
        if (state != WebSocketState.Open)
        {
            Enqueue(() => Answer(id, "WebSocket is not open", null));
        }
        else
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            request.GetParams(dict);

            JsonWriter writer = new JsonWriter();
            writer.WriteObjectStart();
            writer.WritePropertyName("id");
            writer.Write(id);
            writer.WritePropertyName("api");
            writer.Write(request.api);
            writer.WritePropertyName("params");
            writer.WriteObjectStart();
            foreach (KeyValuePair<string, string> pair in dict)
            {
                writer.WritePropertyName(pair.Key);
                writer.Write(pair.Value);
            }
            writer.WriteObjectEnd();
            writer.WriteObjectEnd();
            mWebSocket.Send(writer.ToString());
        }

        if (wait)
        {
            while (mCallbacks.ContainsKey(id))
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// The game's way to send: the request runs on MainMonoBehavior's client.
    /// </summary>
    public static void ExecuteEx(ApiRequest request, OnResponse callback)
    {
        Window<MainMonoBehavior>.instance.Execute(request, callback, false);
    }

    private void Enqueue(Action message)
    {
        lock (mMessages)
        {
            mMessages.Enqueue(message);
        }
    }

    /// <summary>
    /// Runs the callback waiting for id, once. A transport error fills both err and
    /// response.error.
    /// </summary>
    private void Answer(int id, string err, Response response)
    {
        OnResponse callback;
        if (!mCallbacks.TryGetValue(id, out callback))
        {
            return;
        }
        mCallbacks.Remove(id);
        if (response == null)
        {
            response = new Response();
            response.error = err;
        }
        if (callback != null)
        {
            callback(err, response);
        }
    }

    private void OnMessage(string text)
    {
        JsonData json = JsonMapper.ToObject(text);
        Response response = new Response();
        response.data = GetText(json, "data");
        response.error = GetText(json, "error");
        if (json.ContainsKey("handler"))
        {
            List<OnResponse> handlers;
            if (mHandlers.TryGetValue((int)json["handler"], out handlers))
            {
                // A copy, since handlers may register or unregister while they run.
                foreach (OnResponse handler in handlers.ToArray())
                {
                    handler(null, response);
                }
            }
        }
        else
        {
            Answer((int)json["id"], null, response);
        }
    }

    /// <summary>
    /// A missing or null member reads as null.
    /// </summary>
    private static string GetText(JsonData json, string key)
    {
        return json.ContainsKey(key) && json[key] != null ? (string)json[key] : null;
    }

    /// <summary>
    /// The first open is left to the caller's state check; an open after a drop tells
    /// MainMonoBehavior, which logs in again.
    /// </summary>
    private void OnOpened(WebSocket socket)
    {
        if (socket != mWebSocket)
        {
            return;
        }
        if (mWasOpen && Window<MainMonoBehavior>.instance != null)
        {
            Window<MainMonoBehavior>.instance.WebSocketOpened();
        }
        mWasOpen = true;
    }

    /// <summary>
    /// Fires for a drop and for a connect that failed. Waiting callbacks get the error. In the game
    /// a drop starts MainMonoBehavior's reconnect (each failed attempt starts the next), and a
    /// first connect that failed shows the maintenance notice, whose button tries again. With no
    /// MainMonoBehavior (the staff tool) the connection error notice shows.
    /// </summary>
    private void OnClosed(WebSocket socket)
    {
        if (socket != mWebSocket)
        {
            return;
        }
        foreach (int id in new List<int>(mCallbacks.Keys))
        {
            Answer(id, "WebSocket closed", null);
        }

        if (Window<MainMonoBehavior>.instance != null)
        {
            if (mWasOpen)
            {
                Window<MainMonoBehavior>.instance.ReConnection();
            }
            else if (Window<SystemInfoWnd>.instance != null)
            {
                Window<SystemInfoWnd>.instance.OpenServerMaintain();
            }
        }
        else if (Window<SystemInfoWnd>.instance != null)
        {
            Window<SystemInfoWnd>.instance.OpenWSError();
        }
    }

    /// <summary>
    /// Makes the TCP connect that WebSocket4Net then speaks over. The package's own connect ignores
    /// a connect that .NET finishes at once (a refused one, and on a busy machine at times one that
    /// succeeded), so the socket would stay Connecting with nothing reported; this one reports both
    /// ways.
    /// </summary>
    private class Connector : IProxyConnector
    {
        public event EventHandler<ProxyEventArgs> Completed;

        public void Connect(EndPoint remoteEndPoint)
        {
            SocketAsyncEventArgs e = new SocketAsyncEventArgs();
            e.RemoteEndPoint = remoteEndPoint;
            e.Completed += (sender, args) => Done(args);
            if (!Socket.ConnectAsync(SocketType.Stream, ProtocolType.Tcp, e))
            {
                Done(e);
            }
        }

        private void Done(SocketAsyncEventArgs e)
        {
            if (e.SocketError == SocketError.Success)
            {
                Completed(this, new ProxyEventArgs(e.ConnectSocket));
            }
            else
            {
                Completed(this, new ProxyEventArgs(new SocketException((int)e.SocketError)));
            }
            e.Dispose();
        }
    }
}
