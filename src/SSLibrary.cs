/*
 * Static helpers shared by the program: building working-directory and file paths, saving and
 * loading text files, and converting strings to numbers, booleans, dates and enum values. The
 * conversions fall back to a caller-supplied default or DateTime.MinValue rather than throwing in
 * most cases. It also covers SHA-256 hashing, SecureString round trips, a single-byte XOR
 * transform, and a few WinForms and numeric utilities. DefaultDirectory is the only shared state:
 * GetWorkingDirectory, GetWorkingDirectoryWithBackslash and GetFilename read it and use the
 * process current directory when it is empty. Many helpers swallow exceptions, so callers detect
 * failure by comparing the result with the default they passed in. The nested enums define the
 * order, session, log and message types whose names the string converters match.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace SSCommon
{
    public class SSLibrary
    {
        /// <summary>
        /// Single-byte key used by both XCrypt overloads. Changing it makes byte arrays produced
        /// earlier decode to different text.
        /// </summary>
        private const int XORKey = 0x81;
        /// <summary>
        /// Public sentinel bounds of plus and minus 99,999,999, both well inside the int range.
        /// </summary>
        public const int REALLY_BIG_NUMBER = 99999999;
        public const int REALLY_SMALL_NUMBER = -99999999;
        /// <summary>
        /// Returns true for macOS as well as Unix, so the result means "not Windows" rather than
        /// strictly Linux.
        /// </summary>
        public static bool IsLinux()
        {
            // 128 is the value older Mono runtimes reported for Unix; it has no PlatformID name.
            // All three mean a non-Windows host.
            PlatformID p = Environment.OSVersion.Platform;
            return (p == PlatformID.Unix) || (p == PlatformID.MacOSX) || ((int)p == 128);
        }

        /// <summary>
        /// Static, so setting it affects every later call in the process. Empty, which is the
        /// initial value, or null means the helpers below use Environment.CurrentDirectory instead.
        /// </summary>
        public static string DefaultDirectory { get; set; } = string.Empty;

        /// <summary>
        /// The returned directory has no trailing separator; use GetWorkingDirectoryWithBackslash
        /// when a file name will be appended directly.
        /// </summary>
        public static string GetWorkingDirectory()
        {
            if ( DefaultDirectory != null && DefaultDirectory.Length > 0 )
            {
                return DefaultDirectory;
            }
            else
            {
                return Environment.CurrentDirectory;
            }
        }

        /// <summary>
        /// Chooses the directory the same way as GetWorkingDirectory but appends a backslash, so a
        /// file name can be concatenated directly.
        /// </summary>
        public static string GetWorkingDirectoryWithBackslash()
        {
            string dir = Environment.CurrentDirectory + @"\";

            try
            {
                if ( DefaultDirectory != null && DefaultDirectory.Length > 0 )
                {
                    dir = DefaultDirectory + @"\";
                }
            }
            catch
            {
                dir = Environment.CurrentDirectory + @"\";
            }
            
            return dir;
        }

        /// <summary>
        /// Builds root\ASubDirectory\AFilename as a full path, creating the subdirectory when it is
        /// missing, and returns an empty string if any step throws (invalid path characters, no
        /// permission to create the folder). Example: DefaultDirectory "C:\Data", subdirectory
        /// "Logs" and file "a.txt" give "C:\Data\Logs\a.txt".
        /// </summary>
        public static string GetFilename( string ASubDirectory, string AFilename )
        {
            string directory = DefaultDirectory;
            string filename = string.Empty;

            try
            {
                // Only the exact empty string triggers the fallback here. A null DefaultDirectory
                // reaches Path.GetFullPath, which throws ArgumentNullException, so the result is
                // an empty string.
                if ( directory == string.Empty )
                {
                    directory = Environment.CurrentDirectory;
                }

                // GetFullPath resolves a relative root against the current directory before the
                // subdirectory is appended.
                directory = Path.GetFullPath( directory ) + @"\" + ASubDirectory + @"\";

                // Resolving the combined string also collapses doubled separators: an empty
                // ASubDirectory produces root\\file, which resolves to root\file.
                filename = Path.GetFullPath( directory + AFilename );

                // Because the directory is created here, callers can write to the returned path
                // immediately.
                if ( !Directory.Exists( directory ) )
                {
                    Directory.CreateDirectory( directory );
                }

            }
            catch
            {
                filename = string.Empty;
            }

            return filename;
        }

        /// <summary>
        /// Creates the whole directory tree when it is missing. An empty string is skipped because
        /// CreateDirectory rejects it; a null argument throws when Length is read.
        /// </summary>
        public static void InitDirectory( string ADirectory )
        {
            if ( ADirectory.Length == 0 )
            {
                return;
            }

            if ( !Directory.Exists( ADirectory ) )
            {
                Directory.CreateDirectory( ADirectory );
            }
        }

        /// <summary>
        /// Makes sure the parent folder exists, then replaces any existing file with AData. Path
        /// and write errors propagate to the caller, unlike in LoadFromFile.
        /// </summary>
        public static void SaveToFile( string AFullPathAndFile, string AData )
        {
            string directory = Path.GetDirectoryName( AFullPathAndFile ).Trim();

            InitDirectory( directory );

            File.WriteAllText( AFullPathAndFile, AData );
        }

        /// <summary>
        /// Returns the file text, or an empty string when the file is missing or cannot be read, so
        /// an empty result does not tell an empty file from a failure. As a side effect it creates
        /// the parent folder, and because that happens outside the try, errors there still throw.
        /// </summary>
        public static string LoadFromFile( string AFullPathAndFile )
        {
            string data = string.Empty;
            string directory = Path.GetDirectoryName( AFullPathAndFile ).Trim();

            InitDirectory( directory );

            try
            {
                if ( File.Exists( AFullPathAndFile ) )
                {
                    data = File.ReadAllText( AFullPathAndFile );
                }
            }
            catch
            {
            }

            return data;
        }

        /// <summary>
        /// TryParse sets the out value to 0 on failure, which is why ADefault is assigned again
        /// afterwards. Example: "12a" with default -1 returns -1, while " 42 " returns 42 because
        /// surrounding whitespace is accepted.
        /// </summary>
        public static int StrToInt( string AStringValue, int ADefault )
        {
            int value = ADefault;

            try
            {
                if ( !int.TryParse( AStringValue, out value ) )
                {
                    value = ADefault;
                }
            }
            catch
            {
                value = ADefault;
            }

            return value;
        }

        /// <summary>
        /// Same pattern as StrToInt for 64-bit values: failed parses reset value to 0, so ADefault
        /// is restored explicitly.
        /// </summary>
        public static long StrToLong( string AStringValue, long ADefault )
        {
            long value = ADefault;

            try
            {
                if ( !long.TryParse( AStringValue, out value ) )
                {
                    value = ADefault;
                }
            }
            catch
            {
                value = ADefault;
            }

            return value;
        }

        /// <summary>
        /// Formats with the current culture's number format.
        /// </summary>
        public static string IntToStr( int AIntValue )
        {
            string str;

            try
            {
                str = AIntValue.ToString();
            }
            catch
            {
                str = "NAN";
            }

            return str;
        }

        /// <summary>
        /// Parses with the current culture, so which characters count as decimal and group
        /// separators depends on the machine settings. On failure ADefault is restored.
        /// </summary>
        public static float StrToFloat( string AStringValue, float ADefault )
        {
            float value = ADefault;

            try
            {
                if ( !float.TryParse( AStringValue, out value ) )
                {
                    value = ADefault;
                }
            }
            catch
            {
            }

            return value;
        }

        /// <summary>
        /// Converts a string into a double and handles when the string is empty, has a '(' for negative numbers, and a '%' at the end.
        /// </summary>
        /// <param name="AStringValue"></param>
        /// <param name="ADefault"></param>
        /// <returns></returns>
        public static double StrToDouble( string AStringValue, double ADefault )
        {
            // Normalises accounting-style input before parsing. "(12.5%)" becomes "-12.5%)", then
            // "-12.5%" once ')' is replaced and the string trimmed, and finally "-12.5" once '%'
            // is removed, giving -12.5. The percentage is not divided by 100. Null, blank or
            // unparseable input returns ADefault.
            double value = ADefault;

            try
            {
                if ( AStringValue == null )
                {
                    return ADefault;
                }

                AStringValue = AStringValue.Trim();
                if ( AStringValue.Length == 0 )
                {
                    return ADefault;
                }

                // Every '(' and ')' in the string is replaced, not only a surrounding pair, so the
                // minus sign lands wherever the opening parenthesis was.
                if ( AStringValue.IndexOf( '(' ) >= 0 )
                {
                    AStringValue = AStringValue.Replace( '(', '-' );
                    AStringValue = AStringValue.Replace( ')', ' ' ).Trim();
                }

                if ( AStringValue.IndexOf( '%' ) >= 0 )
                {
                    AStringValue = AStringValue.Replace( '%', ' ' ).Trim();
                }

                value = Convert.ToDouble( AStringValue );
            }
            catch
            {
            }

            return value;
        }

        /// <summary>
        /// Converts a string to a bool.
        /// </summary>
        /// <param name="AStringValue"></param>
        /// <param name="ADefault"></param>
        /// <returns></returns>
        public static bool StrToBool( string AStringValue, bool ADefault )
        {
            // After trimming, only 1, 0, TRUE and FALSE in any letter case are recognised;
            // anything else, such as "yes", returns ADefault. A null string throws from ToUpper.
            bool value = ADefault;
            string s = AStringValue.ToUpper().Trim();

            switch ( s )
            {
                case "1":
                    value = true;
                    break;
                case "TRUE":
                    value = true;
                    break;
                case "0":
                    value = false;
                    break;
                case "FALSE":
                    value = false;
                    break;
            }

            return value;
        }

        /// <summary>
        /// Converts a string into a hash using Sha 256 encryption.
        /// </summary>
        /// <param name="AText"></param>
        /// <returns></returns>
        public static string HashThis( string AText )
        {
            // Produces 64 upper-case hex characters: 32 SHA-256 bytes at two digits each, with
            // BitConverter's dashes removed (bytes 0A-FF become "0AFF"). The text is UTF-8 encoded
            // first, so equal strings hash equally.
            string hashed = string.Empty;

            using ( SHA256Managed crypt = new SHA256Managed() )
            {
                byte[] utfBytes = Encoding.UTF8.GetBytes(AText);
                var data = crypt.ComputeHash( utfBytes );
                hashed = BitConverter.ToString( data ).Replace("-", string.Empty);
            }

            return hashed;
        }

        /// <summary>
        /// Copies the characters one at a time into a SecureString, then seals it with MakeReadOnly
        /// so it cannot be changed later. A null argument throws, because Length is read outside
        /// the try.
        /// </summary>
        public static SecureString EncryptString( string ARawText )
        {
            SecureString passWord = new SecureString();
            int len = ARawText.Length;

            try
            {
                for ( var i = 0; i < len; i++ )
                {
                    passWord.AppendChar( ARawText[i] );
                }

                passWord.MakeReadOnly();
            }
            catch
            {
            }

            return passWord;
        }

        public static string DecryptString( SecureString AEncryptedText )
        {
            if ( AEncryptedText == null )
                return null;

            // The SecureString is copied into an unmanaged BSTR and read back as a managed string.
            // The finally zeroes and frees the BSTR so the unmanaged copy does not outlive the
            // call, even when the read throws.
            IntPtr valuePtr = Marshal.SecureStringToBSTR( AEncryptedText );

            try
            {
                return Marshal.PtrToStringBSTR( valuePtr );
            }
            finally
            {
                Marshal.ZeroFreeBSTR( valuePtr );
            }
        }

        /// <summary>
        /// Returns a GUID as a string.
        /// </summary>
        /// <returns></returns>
        public static string GetGUID()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Converts an OrderDirection enum value into a string.
        /// </summary>
        /// <param name="AOrderDirection"></param>
        /// <returns></returns>
        public static string OrderDirectionToString( OrderDirection AOrderDirection )
        {
            return AOrderDirection.ToString();
        }

        /// <summary>
        /// Converts a string into an OrderDirection enum value.
        /// </summary>
        /// <param name="AOrderDirection"></param>
        /// <returns></returns>
        public static OrderDirection OrderDirectionToEnum( string AOrderDirection )
        {
            // Matching is exact and case-sensitive against the enum names, so it reverses
            // OrderDirectionToString. Any other text, including null, yields Unknown.
            OrderDirection value = OrderDirection.Unknown;

            switch ( AOrderDirection )
            {
                case "Unknown":
                    value = OrderDirection.Unknown;
                    break;
                case "Buy":
                    value = OrderDirection.Buy;
                    break;
                case "Sell":
                    value = OrderDirection.Sell;
                    break;
            }

            return value;

        }

        /// <summary>
        /// Converts an OrderType enum value into a string.
        /// </summary>
        /// <param name="AOrderType"></param>
        /// <returns></returns>
        public static string OrderTypeToString( OrderType AOrderType )
        {
            return AOrderType.ToString();
        }

        /// <summary>
        /// Converts a string into an OrderType enum value.
        /// </summary>
        /// <param name="AOrderType"></param>
        /// <returns></returns>
        public static OrderType OrderTypeToEnum( string AOrderType )
        {
            // Exact, case-sensitive name match covering all five OrderType members; unmatched or
            // null input gives Unknown.
            OrderType value = OrderType.Unknown;

            switch ( AOrderType )
            {
                case "Unknown":
                    value = OrderType.Unknown;
                    break;
                case "Market":
                    value = OrderType.Market;
                    break;
                case "Stop":
                    value = OrderType.Stop;
                    break;
                case "Limit":
                    value = OrderType.Limit;
                    break;
                case "Target":
                    value = OrderType.Target;
                    break;
            }

            return value;

        }

        /// <summary>
        /// Converts an OrderStatus enum value into a string.
        /// </summary>
        /// <param name="AOrderStatus"></param>
        /// <returns></returns>
        public static string OrderStatusToString( OrderStatus AOrderStatus )
        {
            return AOrderStatus.ToString();
        }

        /// <summary>
        /// Converts a string into an OrderStatus enum value.
        /// </summary>
        /// <param name="AOrderStatus"></param>
        /// <returns></returns>
        public static OrderStatus OrderStatusToEnum( string AOrderStatus )
        {
            // Has one case for each of the 14 OrderStatus members, so every name
            // OrderStatusToString produces reads back unchanged. Other text gives Unknown.
            OrderStatus value = OrderStatus.Unknown;

            switch ( AOrderStatus )
            {
                case "Unknown":
                    value = OrderStatus.Unknown;
                    break;
                case "NotReady":
                    value = OrderStatus.NotReady;
                    break;
                case "Sending":
                    value = OrderStatus.Sending;
                    break;
                case "Received":
                    value = OrderStatus.Received;
                    break;
                case "Waiting":
                    value = OrderStatus.Waiting;
                    break;
                case "Accepted":
                    value = OrderStatus.Accepted;
                    break;
                case "Executed":
                    value = OrderStatus.Executed;
                    break;
                case "StopHit":
                    value = OrderStatus.StopHit;
                    break;
                case "TargetHit":
                    value = OrderStatus.TargetHit;
                    break;
                case "Failed":
                    value = OrderStatus.Failed;
                    break;
                case "Completed":
                    value = OrderStatus.Completed;
                    break;
                case "Validating":
                    value = OrderStatus.Validating;
                    break;
                case "Validated":
                    value = OrderStatus.Validated;
                    break;
                case "Forwarding":
                    value = OrderStatus.Forwarding;
                    break;
            }

            return value;

        }

        /// <summary>
        /// Converts a string "YYYYMMDD" into a Datetime.
        /// </summary>
        /// <param name="ADateString"></param>
        /// <returns></returns>
        public static DateTime YYYYMMDDNoDashesToDateTime( string ADateString )
        {
            // Requires exactly 8 characters, read as year (0-3), month (4-5) and day (6-7). A
            // non-numeric part parses to 0 and leaves DateTime.MinValue; an impossible date, such
            // as day 31 in a 30-day month, throws inside DateTime and is also reported as
            // MinValue.
            DateTime dateTime = DateTime.MinValue;

            try
            {
                if ( ADateString != null && ADateString.Length == 8 )
                {
                    string[] splits = { ADateString.Substring( 0, 4 ), ADateString.Substring( 4, 2 ), ADateString.Substring( 6, 2 ) };
                    int year = StrToInt( splits[0], 0 );
                    int month = StrToInt( splits[1], 0 );
                    int day = StrToInt( splits[2], 0 );

                    if ( year > 0 && month > 0 && day > 0 )
                    {
                        dateTime = new DateTime( year, month, day );
                    }
                }
            }
            catch
            {
            }

            return dateTime;
        }

        /// <summary>
        /// Converts a string "YYYY-MM-DD" into a Datetime.
        /// </summary>
        /// <param name="ADateString"></param>
        /// <returns></returns>
        public static DateTime YYYYMMDDToDateTime( string ADateString )
        {
            // Requires exactly 10 characters split by '-' into three parts, each parsing to a
            // positive number. Impossible combinations land in the catch, so DateTime.MinValue
            // signals every failure.
            DateTime dateTime = DateTime.MinValue;

            try
            {
                if ( ADateString != null && ADateString.Length == 10 )
                {
                    string[] splits = ADateString.Split( '-' );

                    if ( splits.Length == 3 )
                    {
                        int year = StrToInt( splits[0], 0 );
                        int month = StrToInt( splits[1], 0 );
                        int day = StrToInt( splits[2], 0 );

                        if ( year > 0 && month > 0 && day > 0 )
                        {
                            dateTime = new DateTime( year, month, day );
                        }
                    }
                }
            }
            catch
            {
            }

            return dateTime;
        }

        /// <summary>
        /// Converts "YYYY-MM-DD HH:MM:SS" into a DateTime
        /// </summary>
        /// <param name="ADateTimeString"></param>
        /// <returns></returns>
        public static DateTime DateTimeStringToDateTime( string ADateTimeString )
        {
            DateTime result = DateTime.MinValue;
            // The trimmed copy is used only for the emptiness test; TryParse gets the original
            // string, whose surrounding whitespace it accepts anyway. It accepts any format the
            // current culture understands and leaves MinValue on failure. A null argument throws
            // from Trim before the try.
            string s = ADateTimeString.Trim();

            try
            {
                if ( s.Length > 0 )
                {
                    DateTime.TryParse( ADateTimeString, out result );
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Converts a string into a quoted string for JSON.
        /// </summary>
        /// <param name="AString"></param>
        /// <returns></returns>
        public static string QuotedString( string AString )
        {
            // Backslashes are escaped before quotes so that the backslash added for a quote is not
            // doubled: a"b\c becomes "a\"b\\c", including the outer quotes. Null gives "" because
            // the ?. chain yields null, which concatenates as nothing.
            return "\"" + AString?.Replace( "\\", "\\\\" ).Replace( "\"", "\\\"" ) + "\"";
        }

        /// <summary>
        /// Returns the minimum DateTime value
        /// </summary>
        /// <returns></returns>
        public static DateTime DateTimeMin()
        {
            // Returns the first day of year 1001, which is not DateTime.MinValue, so it differs
            // from the failure value the parsing helpers return.
            return new DateTime( 1001, 1, 1 );
        }

        public static string MySqlFormattedDateTime( DateTime ADateTime )
        {
            // Uses 24-hour HH with zero-padded fields, so a quarter past two in the afternoon
            // prints as 14:15:00.
            return ADateTime.ToString( "yyyy-MM-dd HH:mm:ss" );
        }

        public static string ContentTypeToString( ContentType AContentType )
        {
            return AContentType.ToString();
        }

        public static ContentType StringToContentType( string AContentType )
        {
            // Names are matched after trimming and lower-casing, and anything else is read as a
            // number cast to the enum: "3" gives Logout, and unparseable text gives 0, Unknown.
            // ContentTypeToString output therefore reads back, with "Unknown" going through the
            // numeric path. Numbers outside the defined members pass through as undefined values.
            // Null throws from Trim before the try.
            string s = AContentType.Trim().ToLower();
            ContentType value = ContentType.Unknown;

            try
            {
                switch ( s )
                {
                    case "login":
                        value = ContentType.Login;
                        break;
                    case "logout":
                        value = ContentType.Logout;
                        break;
                    case "feed":
                        value = ContentType.Feed;
                        break;
                    case "subscribe":
                        value = ContentType.Subscribe;
                        break;
                    case "unsubscribe":
                        value = ContentType.Unsubscribe;
                        break;
                    case "trade":
                        value = ContentType.Trade;
                        break;
                    case "transactions":
                        value = ContentType.Transactions;
                        break;
                    case "orders":
                        value = ContentType.Orders;
                        break;
                    case "chart":
                        value = ContentType.Chart;
                        break;
                    case "heartbeat":
                        value = ContentType.Heartbeat;
                        break;
                    default:
                        int i = StrToInt( s, 0 );
                        value = (ContentType)i;
                        break;
                }
            }
            catch
            {
            }

            return value;

        }

        /// <summary>
        /// Removes only the first '/': "A/B" becomes "AB", but "A/B/C" becomes "AB/C".
        /// GetSafeSymbol replaces every invalid character instead.
        /// </summary>
        public static string SymbolToFilename( string ASymbol )
        {
            string s = ASymbol;
            int i = ASymbol.IndexOf( '/' );

            if ( i >= 0 )
            {
                s = ASymbol.Remove( i, 1 );
            }

            return s;
        }

        /// <summary>
        /// Scans name=value entries and returns the value of the first one whose name matches
        /// case-insensitively. The searched name is trimmed but names in the list are not, and the
        /// value keeps everything after the first '=', including further '=' characters. Entries
        /// without '=' are skipped, and no match returns an empty string. Example: name " port "
        /// matches "Port=80" and returns "80".
        /// </summary>
        public static string GetValue( string AName, string[] AList )
        {
            string name = AName.ToUpper().Trim();
            string value = "";


            for ( int index = 0; index < AList.Count(); index++ )
            {
                string s = AList[index];
                int equals = s.IndexOf( '=' );

                if ( equals < 0 )
                    continue;

                string nameFromList = s.Substring( 0, equals );
                string valueFromList = s.Substring( equals + 1, s.Length - equals - 1 );

                if ( nameFromList.ToUpper() == name )
                {
                    value = valueFromList;
                    break;
                }
            }

            return value;
        }

        /// <summary>
        /// Only NaN is rejected; positive and negative infinity count as valid.
        /// </summary>
        public static bool ValidDouble( double AValue )
        {
            bool valid = true;

            if ( Double.IsNaN( AValue ) )
            {
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Each char is XORed with the key and cast to one byte. The two overloads reverse each
        /// other only for characters below 0x80: wider characters lose their high byte in the cast,
        /// and single bytes of 0x80 or above are not valid UTF-8 when decoded back.
        /// </summary>
        public static byte[] XCrypt( string AData )
        {
            int len = AData.Length;
            byte[] workBytes = new byte[len];

            //An XOR operation over the data
            for ( var i = 0; i < len; i++ )
            {
                var byteToXor = (byte)(AData[i] ^ XORKey);
                workBytes[i] = byteToXor;
            }

            return workBytes;
        }

        /// <summary>
        /// XORing with the same key again restores the original bytes, which are then decoded as
        /// UTF-8.
        /// </summary>
        public static string XCrypt( byte[] AData )
        {
            int len = AData.Length;
            byte[] workBytes = new byte[len];

            for ( var i = 0; i < len; i++ )
            {
                workBytes[i] = (byte)(AData[i] ^ XORKey);
            }

            return Encoding.UTF8.GetString( workBytes );
        }

        /// <summary>
        /// https://stackoverflow.com/questions/309485/c-sharp-sanitize-file-name
        /// </summary>
        /// <param name="AFullFilename"></param>
        /// <returns></returns>
        public static string SanitizeFilename( string AFullFilename )
        {
            // Each invalid file-name character, path separators and ':' included, is replaced with
            // an underscore, so "C:\dir\f.txt" becomes "C__dir_f.txt". A null argument throws.
            return string.Join( "_", AFullFilename.Split( Path.GetInvalidFileNameChars() ) );
        }

        /// <summary>
        /// Handles the different date formats from Excel and CSV files.
        /// </summary>
        /// <param name="ADate"></param>
        /// <returns></returns>
        public static DateTime GetDateFromString( string ADate )
        {
            // Strings of exactly five characters are read as Excel serial day numbers through
            // FromOADate. Other lengths go to Convert.ToDateTime using the current culture.
            // Failures are written to Debug output and return DateTime.MinValue.
            if ( ADate == null )
            {
                return DateTime.MinValue;
            }

            string date = ADate.Trim();
            if ( date.Length == 0 )
            {
                return DateTime.MinValue;
            }

            DateTime result = DateTime.MinValue;

            try
            {
                if ( date.Length == 5 )
                {
                    double d = StrToDouble( date, double.NaN );

                    // StrToDouble returns NaN on failure. CompareTo sorts NaN below zero and
                    // treats it as equal to itself, so both tests reject it; zero and negative
                    // serials are skipped as well.
                    if ( d.CompareTo( 0f ) > 0 && d.CompareTo( double.NaN ) != 0 )
                    {
                        result = DateTime.FromOADate( d );
                    }
                }
                else
                {
                    result = Convert.ToDateTime( date );
                }
            }
            catch ( Exception e )
            {
                Debug.WriteLine( "SSLibrary.GetDateFromString Exception: " + e.Message );
            }

            return result;
        }

        public static string CleanPath( string APath )
        {
            // Leaves exactly one trailing backslash: "C:\a\\" and "C:\a" both become "C:\a\".
            return APath.TrimEnd( '\\' ) + @"\";
        }

        /// <summary>
        /// Accepts day-MonthName-year split by '-', or an 8-character yyyyMMdd string. A month name
        /// ConvertMonthNameToMM does not recognise returns "ERROR", and StrToInt turns that into 1,
        /// so the month becomes 1. Unparseable day or year fields also become 1. Impossible dates
        /// and null input are caught and return DateTime.MinValue.
        /// </summary>
        public static DateTime ConvertStringToDateTime( string ADateString )
        {
            //returns a date from a string ENGLISH FORMAT ONLY!!!
            DateTime result = DateTime.MinValue;

            try
            {
                string m = string.Empty;
                string d = string.Empty;
                string y = string.Empty;

                string[] splits = ADateString.Split( '-' );

                if ( splits.Length == 3 )
                {
                    d = splits[0].Trim();
                    y = splits[2].Trim();
                    m = ConvertMonthNameToMM( splits[1] ).Trim();
                    result = new DateTime( StrToInt( y, 1 ), StrToInt( m, 1 ), StrToInt( d, 1 ) );
                }
                else if ( ADateString.Length == 8 )
                {
                    y = ADateString.Substring( 0, 4 );
                    m = ADateString.Substring( 4, 2 );
                    d = ADateString.Substring( 6, 2 );
                    result = new DateTime( StrToInt( y, 1 ), StrToInt( m, 1 ), StrToInt( d, 1 ) );
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Only the first three letters count, in any case, so "march" and "MAR" both give "03".
        /// Shorter or unknown names give "ERROR". The Trim runs after Substring, so a leading space
        /// shifts the letters and the match fails: " Mar" becomes "MA".
        /// </summary>
        public static string ConvertMonthNameToMM( string AMonthName )
        {
            string value = "ERROR";

            if ( AMonthName.Length >= 3 )
            {
                string m = AMonthName.Substring( 0, 3 );
                switch ( m.ToUpper().Trim() )
                {
                    case "JAN":
                        value = "01";
                        break;
                    case "FEB":
                        value = "02";
                        break;
                    case "MAR":
                        value = "03";
                        break;
                    case "APR":
                        value = "04";
                        break;
                    case "MAY":
                        value = "05";
                        break;
                    case "JUN":
                        value = "06";
                        break;
                    case "JUL":
                        value = "07";
                        break;
                    case "AUG":
                        value = "08";
                        break;
                    case "SEP":
                        value = "09";
                        break;
                    case "OCT":
                        value = "10";
                        break;
                    case "NOV":
                        value = "11";
                        break;
                    case "DEC":
                        value = "12";
                        break;
                }
            }

            return value;
        }

        /// <summary>
        /// Trims, then left-pads a single character with '0', so " 7" gives "07". Longer and empty
        /// values pass through unchanged. Null throws from Trim outside the try.
        /// </summary>
        public static string ConvertDayToDD( string ADay )
        {
            string d = ADay.Trim();

            try
            {
                if ( d.Length == 1 )
                {
                    d = "0" + d;
                }
            }
            catch
            {
            }

            return d;
        }

        /// <summary>
        /// DoubleBuffered is a protected member of Control, so it is set through reflection with
        /// NonPublic binding. This lets any control instance be switched to double-buffered
        /// painting from outside its class.
        /// </summary>
        public static void SetDoubleBuffered( Control AControl )
        {
            // for DataGridView
            typeof(Control).InvokeMember( "DoubleBuffered",
                   BindingFlags.SetProperty | BindingFlags.Instance | BindingFlags.NonPublic,
                   null, AControl, new object[] { true } );
        }

        /// <summary>
        /// Exact comparison with zero: negative zero counts as zero, tiny values such as 1e-300 do
        /// not, and NaN sorts below zero so it returns false.
        /// </summary>
        public static bool IsZero( double AValue )
        {
            bool isZero = false;

            try
            {
                isZero = AValue.CompareTo( 0f ) == 0;
            }
            catch
            {
            }

            return isZero;
        }

        /// <summary>
        /// Returns the square root of a decimal value
        /// </summary>
        /// <param name="AValue"></param>
        /// <param name="AEpsilon"></param>
        /// <returns></returns>
        public static decimal Sqrt( decimal AValue, decimal AEpsilon = 0.0M )
        {
            // Starts from the double-precision root, then refines it in decimal with Newton's step
            // x = (x + a/x) / 2 until two successive estimates differ by no more than AEpsilon.
            // With the default epsilon of 0, the loop runs until a step leaves the estimate
            // unchanged. Example: 16 starts at 4, and (4 + 16/4) / 2 = 4 ends the loop. Zero
            // returns at once to avoid dividing by zero. Negative input throws, and an exception
            // inside the loop yields 0.
            decimal result = default;

            if ( AValue < 0 ) throw new OverflowException( "Cannot calculate square root from a negative number" );

            try
            {
                decimal current;
                decimal previous = (decimal)Math.Sqrt( (double)AValue );

                do
                {
                    current = previous;
                    if ( current == 0.0M ) return 0;
                    previous = (current + AValue / current) / 2;
                }

                while ( Math.Abs( current - previous ) > AEpsilon );

                result = previous;
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Scans text rather than parsing JSON. It finds the first exact occurrence of "AName": (no
        /// space before the colon) and copies characters until a second quote, a comma outside
        /// quotes, or any '}'. Quote marks are dropped, so "Tag":"abc" gives abc, and an unquoted
        /// number gives its digits. Whitespace after the colon is kept. A missing key returns null,
        /// and an exception returns an empty string.
        /// </summary>
        public static object GetLogJsonValue( string AName, string AJson )
        {
            //https://stackoverflow.com/questions/7333954/stringbuilder-vs-string-concatenation-in-tostring-in-net
            //Changed to use a StringBuilder.
            bool quoted = false;
            AName = "\"" + AName + "\":";
            string value = string.Empty;

            try
            {
                StringBuilder sb = new StringBuilder();

                int index = AJson.IndexOf( AName );

                if ( index < 0 )
                {
                    return null;
                }

                int start = index + AName.Length;

                // start can only fall below index if index plus the key length overflows int.
                if ( start < 0 || start < index )
                {
                    return null;
                }

                for ( int i = start; i < AJson.Length; i++ )
                {
                    if ( AJson[i] == '"' )
                    {
                        if ( quoted )
                        {
                            break;
                        }
                        else
                        {
                            quoted = true;
                        }
                    }
                    else if ( (AJson[i] == ',') && !quoted )
                    {
                        break;
                    }
                    else if ( AJson[i] == '}' )
                    {
                        break;
                    }
                    else
                    {
                        sb.Append( AJson[i] );
                    }
                }

                value = sb.ToString();
                sb.Clear();
            }
            catch
            {
            }

            return value;
        }

        /// <summary>
        /// Removes only the first occurrence: '-' and "a-b-c" give "ab-c". Null or empty input is
        /// returned as is.
        /// </summary>
        public static string DeleteFromString( char ACharToDelete, string AParentString )
        {
            string result = AParentString;

            try
            {
                if ( AParentString != null && AParentString.Length > 0 )
                {
                    int i = AParentString.IndexOf( ACharToDelete );

                    if ( i >= 0 )
                    {
                        result = AParentString.Remove( i, 1 );
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Reads whole seconds since the Unix epoch into a DateTime of Kind Utc. Zero, negative or
        /// unparseable input gives DateTime.MinValue. Because the text is parsed as int, values
        /// above int.MaxValue fail to parse and also give MinValue.
        /// </summary>
        public static DateTime GetDateFromEpochString( string AEpochStr )
        {
            DateTime result = DateTime.MinValue;

            try
            {
                int timestamp = StrToInt( AEpochStr, 0 );

                if ( timestamp > 0 )
                {
                    result = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ).AddSeconds( timestamp );
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Returns a date that includes milliseconds.
        /// </summary>
        /// <param name="AEpochMSec"></param>
        /// <returns></returns>
        public static DateTime GetDateTimeFromEpochMSec( long AEpochMSec )
        {
            // DateTimeOffset.DateTime drops the offset, so the result holds the UTC clock time
            // with Kind Unspecified, unlike GetDateFromEpochString, which returns Kind Utc. For
            // example, 1500 gives 1.5 seconds past the epoch. Out-of-range input throws inside
            // FromUnixTimeMilliseconds and returns MinValue.
            DateTime dateTime = DateTime.MinValue;

            try
            {
                dateTime = DateTimeOffset.FromUnixTimeMilliseconds( AEpochMSec ).DateTime;
            }
            catch
            {
            }

            return dateTime;
        }

        /// <summary>
        /// Returns a filename-safe representation of the ASymbol string
        /// </summary>
        /// <param name="ASymbol"></param>
        /// <returns></returns>
        public static string GetSafeSymbol( string ASymbol )
        {
            // Makes the same substitution as SanitizeFilename, but null input returns null: the
            // exception from Split is swallowed and result still holds the argument.
            string result = ASymbol;

            try
            {
                result = string.Join( "_", ASymbol.Split( Path.GetInvalidFileNameChars() ) );
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Members take consecutive values from 0 in declaration order, so inserting one shifts the
        /// number of every member after it.
        /// </summary>
        public enum LogType
        {
            Undefined = 0,
            All,
            Off,
            Info,
            Debug,
            Trace,
            Warn,
            Error,
            Exception,
            StackTrace,
            Fatal,
            Custom
        }

        /// <summary>
        /// Consecutive values starting at Client = 0.
        /// </summary>
        public enum SenderType
        {
            Client = 0,
            Vision,
            Ultron,
            Thanos,
            Nebula
        }

        /// <summary>
        /// StringToContentType falls back to these numeric values for text that is not a name, so
        /// the numbering is part of that parsing.
        /// </summary>
        public enum ContentType
        {
            Unknown = 0,
            Feed,
            Login,
            Logout,
            Subscribe,
            Unsubscribe,
            Trade,
            Transactions,
            Orders,
            Chart,
            Heartbeat
        }

        /// <summary>
        /// Session Status Options.
        /// </summary>
        public enum SessionStatus
        {
            Unknown = 0,
            NotReady,
            Ready,
            LoggingIn,
            LoggedIn,
            LoggingOut,
            LoggedOut,
            TimedOut,
            Error
        }

        /// <summary>
        /// Order Status Options.
        /// </summary>
        public enum OrderStatus
        {
            Unknown = 0,
            NotReady,
            Sending,
            Received,
            Validating,
            Validated,
            Forwarding,
            Accepted,
            Waiting,
            Executed,
            StopHit,
            TargetHit,
            Failed,
            Completed
        }

        /// <summary>
        /// Order Error Options.
        /// </summary>
        public enum OrderError
        {
            /// <summary>
            /// None is 0, so default(OrderError) means no error.
            /// </summary>
            None = 0,
            InvalidKey,
            InvalidUser,
            InvalidSession,
            InvalidSymbol,
            InvalidDirection,
            InvalidType,
            InvalidQuantity,
            InvalidFunds,
            InvalidTime,
            InvalidContent,
            Unknown
        }

        public enum OrderDirection
        {
            Unknown = 0,
            Buy,
            Sell
        }

        public enum OrderType
        {
            Unknown = 0,
            Market,
            Stop,
            Limit,
            Target
        }
    }
}
