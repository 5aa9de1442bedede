/*
 * Builds a window filled by a TextBox, sends all Trace output into it through SSTraceListener, and
 * once the window appears writes a parsed date, a hash and a log packet round trip, then one line
 * from a new thread.
 */
using Newtonsoft.Json;
using SSCommon;
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace Example
{
    /// <summary>
    /// The library's one short example: a window whose TextBox shows, through SSTraceListener,
    /// a few results of the library's calls and one line written from a worker thread.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            var form = new Form { Text = "SSCommon example", Width = 720, Height = 300 };
            var textBox = new TextBox { Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };
            form.Controls.Add( textBox );
            // Trace.Listeners is process-wide, so from here on every Trace call, from any thread,
            // also reaches this TextBox.
            Trace.Listeners.Add( new SSTraceListener( textBox ) );

            // Writing in Shown makes the output arrive once the window is on screen.
            form.Shown += ( ASender, AArgs ) =>
            {
                Trace.WriteLine( "Date of 05-Mar-2024: " + SSLibrary.ConvertStringToDateTime( "05-Mar-2024" ).ToLongDateString() );
                Trace.WriteLine( "SHA-256 of hello: " + SSLibrary.HashThis( "hello" ) );

                var packet = new SSLogPacket { Time = DateTime.Now, Type = SSLibrary.LogType.Info, Sender = "Example", Message = SSLibrary.XCrypt( "disk almost full" ) };
                string json = JsonConvert.SerializeObject( packet );
                Trace.WriteLine( "Log packet: " + json );
                string message = (string)SSLibrary.GetLogJsonValue( "Message", json );
                // Message comes back from the JSON as Base64 text, so it is decoded to bytes
                // before XCrypt turns them back into a string.
                Trace.WriteLine( "Its message read back: " + SSLibrary.XCrypt( Convert.FromBase64String( message ) ) );

                new Thread( () => Trace.WriteLine( "Hello from a worker thread" ) ).Start();
            };

            Application.Run( form );
        }
    }
}
