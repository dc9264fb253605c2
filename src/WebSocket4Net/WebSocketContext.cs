using WebSocket4Net.Protocol;


namespace WebSocket4Net
{
    /// <summary>
    /// the websocket client connection context
    /// </summary>
    public class WebSocketContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WebSocketContext"/> class.
        /// </summary>
        public WebSocketContext()
        {
        }
    }
}
