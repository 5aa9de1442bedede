using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace SSCommon
{
    /// <summary>
    /// Sends trace output to a WinForms TextBox, putting a timestamp on every Write call.
    /// </summary>
    public class SSTraceListener : TraceListener
    {
        private TextBox _textBox = null;

        public SSTraceListener( TextBox ATextBox )
        {
            _textBox = ATextBox;
        }

        /// <summary>
        /// Defines a delegate with the same signature as System.Windows.Forms.TextBox.AppendText;
        /// this is used to invoke the method on the TextBox control by way of its Invoke method
        /// when updating the UI if the Write method is called from a non-GUI thread.
        /// </summary>
        private delegate void AppendTextHandler( string AText );

        /// <summary>
        /// Appends the message to the TextBox preceded by the current date and time.
        /// </summary>
        /// <param name="AMessage"></param>
        public override void Write( string AMessage )
        {
            try
            {
                string s = string.Format( "{0} {1}\n", DateTime.Now.ToString( "MM-dd-yyyy HH:mm:ss.ffff" ), AMessage );

                if ( _textBox == null )
                {
                    return;
                }

                // AppendText has to run on the thread that created the control, so calls from
                // other threads are marshalled there. Invoke blocks until the UI thread runs it
                // and can deadlock if that thread is waiting on this one.
                if ( _textBox.InvokeRequired )
                {
                    _textBox.Invoke( new AppendTextHandler( _textBox.AppendText ), s );
                }
                else
                {
                    _textBox.AppendText( s );
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Appends the message and a new line CR/LF to the TextBox preceded by the current date and time.
        /// </summary>
        /// <param name="AMessage"></param>
        public override void WriteLine( string AMessage )
        {
            string s = string.Format( "{0} {1}\r\n", DateTime.Now.ToString( "MM-dd-yyyy HH:mm:ss.ffff" ), AMessage );
            
            if ( _textBox == null ) return;

            try
            {
                if ( _textBox.InvokeRequired )
                {
                    _textBox.Invoke( new AppendTextHandler( _textBox.AppendText ), s );
                }
                else
                {
                    _textBox.AppendText( s );
                }
            }
            catch
            {
            }
        }
    }
}
