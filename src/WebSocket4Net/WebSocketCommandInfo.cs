using System.Text;
using WebSocket4Net.Common;
using WebSocket4Net.Protocol;

namespace WebSocket4Net
{
	/// <summary>
	/// ICommandInfo implementation for WebSocket
	/// </summary>
    public class WebSocketCommandInfo : ICommandInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WebSocketCommandInfo"/> class.
		/// </summary>
		public WebSocketCommandInfo()
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="WebSocketCommandInfo"/> class.
		/// </summary>
		/// <param name="key">The key.</param>
		public WebSocketCommandInfo(string key)
		{
			Key = key;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="WebSocketCommandInfo"/> class.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="text">The text.</param>
        public WebSocketCommandInfo(string key, string text)
		{
			Key = key;
			Text = text;
		}

		/// <summary>
		/// Gets or sets the key.
		/// </summary>
		/// <value>
		/// The key.
		/// </value>
		public string Key { get; set; }

		/// <summary>
		/// Gets or sets the data.
		/// </summary>
		/// <value>
		/// The data.
		/// </value>
		public byte[] Data { get; set; }

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		/// <value>
		/// The text.
		/// </value>
        public string Text { get; set; }

		/// <summary>
		/// Gets the close status code.
		/// </summary>
		/// <value>
		/// The close status code.
		/// </value>
		public int CloseStatusCode { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="WebSocketCommandInfo" /> class.
		/// </summary>
		/// <param name="frame">The frame.</param>
		public WebSocketCommandInfo(WebSocketDataFrame frame)
		{
			Key = frame.OpCode.ToString();

			// Payload length as an int; every offset below is computed from it.
			var len = (int) frame.ActualPayloadLength;
			
			// The payload sits at the end of InnerData, after the header. For example, 14 bytes in
			// total with a 10-byte payload gives posOffset 4.
			var posOffset = frame.InnerData.Count - (int) frame.ActualPayloadLength;
			
			// Unmasks in place, so this must run before any payload bytes are read. An empty
			// payload has nothing to unmask.
			if (frame.HasMask && len > 0)
			{
				frame.InnerData.DecodeMask(frame.MaskKey, posOffset, len);
			}

		    switch (frame.OpCode)
		    {
                case (sbyte)OpCode.Close:
                    if (len >= 2)
                    {
                        var closeCodes = frame.InnerData.ToArrayData(posOffset, 2);
                        // The close code is the first two payload bytes, big-endian. For example,
                        // 0x03, 0xE8 gives 3 * 256 + 232 = 1000.
                        CloseStatusCode = closeCodes[0] * 256 + closeCodes[1];
                        if (len > 2)
                            Text = frame.InnerData.Decode(Encoding.UTF8, posOffset + 2, len - 2);
                        else
                            Text = string.Empty;
                        return;
                    }
                    // A close frame with fewer than 2 payload bytes falls through to the text
                    // decode below, and CloseStatusCode stays 0.
                    break;
                case (sbyte)OpCode.Binary:
                    if (len > 0)
                        Data = frame.InnerData.ToArrayData(posOffset, len);
                    else
                        Data = new byte[] {};
                    // Binary frames fill only Data and leave Text null.
                    return;
            }
            // Every other opcode is read as UTF-8 text. An empty payload yields an empty string,
            // not null.
            if (len > 0)
                Text = frame.InnerData.Decode(Encoding.UTF8, posOffset, len);
            else
                Text = string.Empty;
		}
	}
}
