/*
 * Attaches an SSTraceListener to a shown form's TextBox, writes from the UI thread and a worker
 * thread, and checks the exact text that lands in the box.
 */
using SSCommon;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SSCommon.Tests
{
    public class SSTraceListenerTests
    {
        [Fact]
        public void TraceOutputFromUiAndWorkerThreads()
        {
            using ( var form = new Form() )
            {
                var textBox = new TextBox { Multiline = true, Dock = DockStyle.Fill };
                form.Controls.Add( textBox );
                form.Show();

                var listener = new SSTraceListener( textBox );
                Trace.Listeners.Add( listener );

                try
                {
                    Trace.Write( "started" );
                    Trace.WriteLine( "ui" );

                    var worker = new Thread( () => Trace.WriteLine( "worker" ) );
                    worker.Start();

                    // Pumps messages while the worker runs so any text it hands to the UI thread
                    // gets applied.
                    while ( !worker.Join( 10 ) )
                    {
                        Application.DoEvents();
                    }
                }
                finally
                {
                    // Trace.Listeners is process-wide, so the listener must go before the form is
                    // disposed.
                    Trace.Listeners.Remove( listener );
                }

                // Each call gets a prefix of two space-free fields; Write ends with a bare \n,
                // WriteLine with \r\n, and nothing follows the worker line.
                Assert.Matches( new Regex( @"^\S+ \S+ started\n\S+ \S+ ui\r\n\S+ \S+ worker\r\n\z" ), textBox.Text );
            }
        }
    }
}
