/*
 * Plain data holder for one log entry: time, SSLibrary.LogType, sender, message bytes, application
 * and tag.
 */
using System;

namespace SSCommon
{
    public class SSLogPacket
    {
        public DateTime Time { get; set; }
        public SSLibrary.LogType Type { get; set; }
        public string Sender { get; set; }
        public byte[] Message { get; set; }
        public string Application { get; set; }
        public string Tag { get; set; }
    }
}
