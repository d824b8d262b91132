namespace Minerel.Scene
{
    using System;
    using System.Net;

    /// <summary>
    /// What a maintenance answer of the server leaves for MaintenanceScene: the message, the
    /// seconds before the scene goes back to the title, and the end of the maintenance.
    /// </summary>
    public static class MaintenanceContents
    {
        public static string Message { get; set; }

        public static int RetryTimer { get; set; }

        /// <summary>
        /// 未設定なら DateTime.MinValue
        /// </summary>
        public static DateTime EndTime { get; set; }

        /// <summary>
        /// メッセージをWebViewで読める大きさの文字のHTMLにする
        /// </summary>
        public static string HTMLMessage
        {
            get
            {
                string body = WebUtility.HtmlEncode(Message ?? string.Empty).Replace("\r\n", "\n").Replace("\n", "<br>");
                return "<!DOCTYPE html><html><head><meta charset=\"utf-8\">"
                    + "<meta name=\"viewport\" content=\"width=device-width, initial-scale=1\">"
                    + "<style>body { font-size: 1.4em; }</style></head><body>"
                    + body
                    + "</body></html>";
            }
        }
    }
}
