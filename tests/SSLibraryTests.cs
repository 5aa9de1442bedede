/*
 * Checks SSLibrary's static helpers one area per test: working folders and paths, text files,
 * file-safe names, parsing numbers, flags and dates, hashing, secure strings, GUIDs, enum text
 * round trips, log packet JSON, settings lookup, decimal square root, platform check and double
 * buffering. Tests that touch disk work inside a fresh GUID-named folder under the temp path and
 * delete it in a finally block. Each expected value is what the helper must return for that exact
 * input, so the asserts double as worked examples of its rules.
 */
using Newtonsoft.Json;
using SSCommon;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// DefaultDirectory and Trace.Listeners are shared by the whole process.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace SSCommon.Tests
{
    public class SSLibraryTests
    {
        [Fact]
        public void WorkingFolderAndFilePaths()
        {
            // A new GUID folder name keeps this run apart from anything left on disk.
            string root = Path.Combine( Path.GetTempPath(), SSLibrary.GetGUID() );
            // InitDirectory must create the folder, as the first assert checks; setting
            // DefaultDirectory then makes GetWorkingDirectory return it instead of the current
            // directory.
            SSLibrary.InitDirectory( root );
            SSLibrary.DefaultDirectory = root;

            try
            {
                Assert.True( Directory.Exists( root ) );
                Assert.Equal( root, SSLibrary.GetWorkingDirectory() );
                Assert.Equal( root + @"\", SSLibrary.GetWorkingDirectoryWithBackslash() );

                // GetFilename joins working folder, subfolder and name, and creates the missing
                // logs subfolder as a side effect.
                string filename = SSLibrary.GetFilename( "logs", "today.txt" );
                Assert.Equal( Path.Combine( root, "logs", "today.txt" ), filename );
                Assert.True( Directory.Exists( Path.Combine( root, "logs" ) ) );
            }
            finally
            {
                // Reset before deleting, because DefaultDirectory outlives this test and later
                // tests would otherwise point at a folder that no longer exists.
                SSLibrary.DefaultDirectory = string.Empty;
                Directory.Delete( root, true );
            }

            // With DefaultDirectory empty again, the working directory falls back to the process's
            // current directory.
            Assert.Equal( Environment.CurrentDirectory, SSLibrary.GetWorkingDirectory() );
            // CleanPath collapses the doubled trailing backslash into one.
            Assert.Equal( @"C:\data\", SSLibrary.CleanPath( @"C:\data\\" ) );
        }

        [Fact]
        public void SaveAndLoadTextFile()
        {
            string root = Path.Combine( Path.GetTempPath(), SSLibrary.GetGUID() );
            string filename = Path.Combine( root, "sub", "data.txt" );

            try
            {
                // A file that does not exist reads as an empty string rather than throwing.
                Assert.Equal( string.Empty, SSLibrary.LoadFromFile( filename ) );
                // Neither root nor sub exists yet, so SaveToFile must create the whole folder
                // chain; the bare \n inside the text survives the round trip unchanged.
                SSLibrary.SaveToFile( filename, "line one\nline two" );
                Assert.Equal( "line one\nline two", SSLibrary.LoadFromFile( filename ) );
            }
            finally
            {
                Directory.Delete( root, true );
            }
        }

        [Fact]
        public void FileSafeNames()
        {
            // SanitizeFilename and GetSafeSymbol replace the slash with an underscore, while
            // SymbolToFilename drops it.
            Assert.Equal( "EUR_USD", SSLibrary.SanitizeFilename( "EUR/USD" ) );
            Assert.Equal( "EUR_USD", SSLibrary.GetSafeSymbol( "EUR/USD" ) );
            Assert.Equal( "EURUSD", SSLibrary.SymbolToFilename( "EUR/USD" ) );
        }

        [Fact]
        public void NumbersAndFlagsFromText()
        {
            Assert.Equal( 42, SSLibrary.StrToInt( "42", 0 ) );
            // 3000000000 is above int.MaxValue (2147483647), so StrToInt returns the given default
            // -1 instead of overflowing, while StrToLong reads it.
            Assert.Equal( -1, SSLibrary.StrToInt( "3000000000", -1 ) );
            Assert.Equal( 3000000000L, SSLibrary.StrToLong( "3000000000", 0 ) );
            Assert.Equal( "17", SSLibrary.IntToStr( 17 ) );
            Assert.Equal( 2.5f, SSLibrary.StrToFloat( "2.5", 0f ) );
            // Text that is not a number yields the default, here 9.
            Assert.Equal( 9f, SSLibrary.StrToFloat( "abc", 9f ) );
            // Surrounding spaces are ignored, "0" reads as false, and unrecognised text such as
            // maybe keeps the default.
            Assert.True( SSLibrary.StrToBool( " true ", false ) );
            Assert.False( SSLibrary.StrToBool( "0", true ) );
            Assert.True( SSLibrary.StrToBool( "maybe", true ) );
            // NaN is not a valid double; IsZero counts 0.0 as zero but 1e-17 as non-zero, so any
            // tolerance it uses is below 1e-17.
            Assert.False( SSLibrary.ValidDouble( double.NaN ) );
            Assert.True( SSLibrary.IsZero( 0.0 ) );
            Assert.False( SSLibrary.IsZero( 1e-17 ) );
        }

        [Fact]
        public void StrToDoubleReadsAccountingText()
        {
            // Parentheses make the number negative, so (12.5) gives -12.5, and a trailing percent
            // sign is dropped without dividing by 100, so 7% gives 7.0.
            Assert.Equal( -12.5, SSLibrary.StrToDouble( "(12.5)", 0 ) );
            Assert.Equal( 7.0, SSLibrary.StrToDouble( "7%", 0 ) );
            // Blank text, or text starting with a letter, returns the default 3.0.
            Assert.Equal( 3.0, SSLibrary.StrToDouble( "  ", 3.0 ) );
            Assert.Equal( 3.0, SSLibrary.StrToDouble( "x1", 3.0 ) );
        }

        [Fact]
        public void DatesFromTextAndAsText()
        {
            DateTime march5 = new DateTime( 2024, 3, 5 );

            Assert.Equal( march5, SSLibrary.YYYYMMDDNoDashesToDateTime( "20240305" ) );
            // Month 13 is not a real date, so the result is DateTime.MinValue rather than an
            // exception.
            Assert.Equal( DateTime.MinValue, SSLibrary.YYYYMMDDNoDashesToDateTime( "20241305" ) );
            Assert.Equal( march5, SSLibrary.YYYYMMDDToDateTime( "2024-03-05" ) );
            // The dashed form needs a two-digit month; 2024-3-05 is rejected the same way.
            Assert.Equal( DateTime.MinValue, SSLibrary.YYYYMMDDToDateTime( "2024-3-05" ) );
            Assert.Equal( new DateTime( 2024, 3, 5, 14, 30, 0 ), SSLibrary.DateTimeStringToDateTime( "2024-03-05 14:30:00" ) );
            Assert.Equal( "2024-03-05 14:30:00", SSLibrary.MySqlFormattedDateTime( new DateTime( 2024, 3, 5, 14, 30, 0 ) ) );
            // Epoch input counts from 1970-01-01: 86400 seconds is one day, giving 1970-01-02, and
            // 1500 milliseconds is 1.5 seconds past midnight.
            Assert.Equal( new DateTime( 1970, 1, 2 ), SSLibrary.GetDateFromEpochString( "86400" ) );
            Assert.Equal( new DateTime( 1970, 1, 1, 0, 0, 1, 500 ), SSLibrary.GetDateTimeFromEpochMSec( 1500 ) );
            // DateTimeMin is 1001-01-01, not DateTime.MinValue.
            Assert.Equal( new DateTime( 1001, 1, 1 ), SSLibrary.DateTimeMin() );
        }

        [Fact]
        public void GetDateFromStringReadsExcelSerialOrText()
        {
            // A plain number is read as an Excel day serial: 45000 days after 1899-12-30 is
            // 2023-03-15; other text is parsed as a date, and empty text gives DateTime.MinValue.
            Assert.Equal( new DateTime( 2023, 3, 15 ), SSLibrary.GetDateFromString( "45000" ) );
            Assert.Equal( new DateTime( 2024, 3, 5 ), SSLibrary.GetDateFromString( "2024-03-05" ) );
            Assert.Equal( DateTime.MinValue, SSLibrary.GetDateFromString( "" ) );
        }

        [Fact]
        public void ConvertStringToDateTimeReadsBothForms()
        {
            DateTime march5 = new DateTime( 2024, 3, 5 );

            // Both dd-MMM-yyyy with a month abbreviation and eight-digit yyyyMMdd are accepted;
            // other text, such as 5 March, gives DateTime.MinValue.
            Assert.Equal( march5, SSLibrary.ConvertStringToDateTime( "05-Mar-2024" ) );
            Assert.Equal( march5, SSLibrary.ConvertStringToDateTime( "20240305" ) );
            Assert.Equal( DateTime.MinValue, SSLibrary.ConvertStringToDateTime( "5 March" ) );
            // Lowercase march still matches and comes back as two digits; an unknown name yields
            // the text ERROR, not an exception.
            Assert.Equal( "03", SSLibrary.ConvertMonthNameToMM( "march" ) );
            Assert.Equal( "ERROR", SSLibrary.ConvertMonthNameToMM( "Xyz" ) );
            // Day text is trimmed and left-padded to two digits, so " 5" becomes 05.
            Assert.Equal( "05", SSLibrary.ConvertDayToDD( " 5" ) );
            Assert.Equal( "15", SSLibrary.ConvertDayToDD( "15" ) );
        }

        [Fact]
        public void HashThisGivesSha256()
        {
            // Expected value is the SHA-256 digest of abc as uppercase hex without separators.
            Assert.Equal( "BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", SSLibrary.HashThis( "abc" ) );
        }

        [Fact]
        public void SecureStrings()
        {
            // EncryptString returns a SecureString already made read-only; DecryptString recovers
            // the plain text and maps null to null.
            var secure = SSLibrary.EncryptString( "pa55word" );

            Assert.True( secure.IsReadOnly() );
            Assert.Equal( "pa55word", SSLibrary.DecryptString( secure ) );
            Assert.Null( SSLibrary.DecryptString( null ) );
        }

        [Fact]
        public void NewGuids()
        {
            string guid = SSLibrary.GetGUID();

            // Each call must give a parseable GUID different from the one before.
            Assert.True( Guid.TryParse( guid, out _ ) );
            Assert.NotEqual( guid, SSLibrary.GetGUID() );
        }

        [Fact]
        public void OrderEnumsToTextAndBack()
        {
            // Every member of each order enum must survive conversion to text and back, so a
            // member added without both mappings fails here.
            foreach ( SSLibrary.OrderDirection value in Enum.GetValues( typeof( SSLibrary.OrderDirection ) ) )
            {
                Assert.Equal( value, SSLibrary.OrderDirectionToEnum( SSLibrary.OrderDirectionToString( value ) ) );
            }

            foreach ( SSLibrary.OrderType value in Enum.GetValues( typeof( SSLibrary.OrderType ) ) )
            {
                Assert.Equal( value, SSLibrary.OrderTypeToEnum( SSLibrary.OrderTypeToString( value ) ) );
            }

            foreach ( SSLibrary.OrderStatus value in Enum.GetValues( typeof( SSLibrary.OrderStatus ) ) )
            {
                Assert.Equal( value, SSLibrary.OrderStatusToEnum( SSLibrary.OrderStatusToString( value ) ) );
            }

            // Text the converter does not know, like buy, maps to Unknown.
            Assert.Equal( SSLibrary.OrderDirection.Unknown, SSLibrary.OrderDirectionToEnum( "buy" ) );
        }

        [Fact]
        public void ContentTypesToTextAndBack()
        {
            Assert.Equal( "Heartbeat", SSLibrary.ContentTypeToString( SSLibrary.ContentType.Heartbeat ) );
            // StringToContentType trims its input, round-trips every member's name, also accepts a
            // member's number written as text, and otherwise falls back to Unknown.
            Assert.Equal( SSLibrary.ContentType.Heartbeat, SSLibrary.StringToContentType( " Heartbeat " ) );
            foreach ( SSLibrary.ContentType value in Enum.GetValues( typeof( SSLibrary.ContentType ) ) )
            {
                Assert.Equal( value, SSLibrary.StringToContentType( SSLibrary.ContentTypeToString( value ) ) );
            }
            Assert.Equal( SSLibrary.ContentType.Transactions, SSLibrary.StringToContentType( "7" ) );
            Assert.Equal( SSLibrary.ContentType.Unknown, SSLibrary.StringToContentType( "nonsense" ) );
        }

        [Fact]
        public void LogPacketRoundTrip()
        {
            // Message holds the XCrypt result, which appears in the JSON as Base64 text, as the
            // decode below relies on.
            var packet = new SSLogPacket
            {
                Time = new DateTime( 2024, 3, 5 ),
                Type = SSLibrary.LogType.Warn,
                Sender = "Vision",
                Message = SSLibrary.XCrypt( "disk, almost full" ),
                Application = "Example",
                Tag = "disk"
            };
            string json = JsonConvert.SerializeObject( packet );

            // GetLogJsonValue reads one property by name: strings come back as they are, the Type
            // enum comes back as its number in text form, and an absent property gives null.
            Assert.Equal( "Vision", SSLibrary.GetLogJsonValue( "Sender", json ) );
            Assert.Equal( "6", SSLibrary.GetLogJsonValue( "Type", json ) );
            Assert.Null( SSLibrary.GetLogJsonValue( "Missing", json ) );

            // Decoding the Base64 and passing the bytes to XCrypt restores the original text,
            // comma included.
            byte[] message = Convert.FromBase64String( (string)SSLibrary.GetLogJsonValue( "Message", json ) );
            Assert.Equal( "disk, almost full", SSLibrary.XCrypt( message ) );
            Assert.Equal( "\"disk\"", SSLibrary.QuotedString( "disk" ) );
        }

        [Fact]
        public void SettingsLookup()
        {
            string[] settings = { "HOST=localhost", "Port=8080", "bad line" };

            // Keys match regardless of case, a line without an equals sign is tolerated, and a
            // missing key gives an empty string.
            Assert.Equal( "8080", SSLibrary.GetValue( "port", settings ) );
            Assert.Equal( "", SSLibrary.GetValue( "user", settings ) );
        }

        [Fact]
        public void DeleteCharacterFromText()
        {
            // Only the first occurrence is removed, so banana keeps its other two a's; an absent
            // character leaves the text unchanged.
            Assert.Equal( "bnana", SSLibrary.DeleteFromString( 'a', "banana" ) );
            Assert.Equal( "kiwi", SSLibrary.DeleteFromString( 'z', "kiwi" ) );
        }

        [Fact]
        public void DecimalSquareRoot()
        {
            Assert.Equal( 1.5M, SSLibrary.Sqrt( 2.25M ) );
            Assert.Equal( 0M, SSLibrary.Sqrt( 0M ) );
            // A negative argument throws OverflowException rather than returning a value.
            Assert.Throws<OverflowException>( () => SSLibrary.Sqrt( -4M ) );
        }

        [Fact]
        public void WhichPlatform()
        {
            // IsLinux must agree with whether the directory separator is a forward slash.
            Assert.Equal( Path.DirectorySeparatorChar == '/', SSLibrary.IsLinux() );
        }

        [Fact]
        public void DoubleBufferingOfControl()
        {
            using ( var grid = new DataGridView() )
            {
                // DoubleBuffered is a protected property of Control, so the test reads it through
                // reflection.
                PropertyInfo doubleBuffered = typeof( Control ).GetProperty( "DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic );
                SSLibrary.SetDoubleBuffered( grid );
                Assert.True( (bool)doubleBuffered.GetValue( grid ) );
            }
        }
    }
}
