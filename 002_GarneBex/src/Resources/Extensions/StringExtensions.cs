/*
 * String helpers: a first-occurrence replace, two chunking iterators, a base64 character swap, hex
 * and UTF-8 round trips, ISO date parsing and formatting, and extension extraction. The chunking
 * methods are iterators, so their argument checks run only when enumeration starts, not at the
 * call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace GarneBex.Resources.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Replaces only the first match. "a-b-b".ReplaceFirst("b", "c") gives "a-c-b". A null
        /// oldValue throws, an empty oldValue throws ArgumentException, and a null newValue removes
        /// the match. IndexOf(string) compares using the current culture.
        /// </summary>
        public static string ReplaceFirst(this string source, string oldValue, string newValue)
        {
            if (oldValue == null)
            {
                throw new ArgumentNullException();
            }
            if (oldValue == String.Empty)
            {
                throw new ArgumentException();
            }
            if (newValue == null)
            {
                newValue = string.Empty;
            }

            int pos = source.IndexOf(oldValue);
            if (pos < 0)
            {
                return source;
            }

            string result = source.Substring(0, pos) + newValue + source.Substring(pos + oldValue.Length);
            return result;
        }


        /// <summary>
        /// Yields pieces of the given length with a shorter remainder: "abcdefg" with 3 gives
        /// "abc", "def", "g". A null or empty input yields nothing.
        /// </summary>
        public static IEnumerable<string> SplitByLength(this string text, int length)
        {
            if (length <= 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (text == null)
            {
                yield break;
            }

            var offset = 0;

            while (offset < text.Length)
            {
                if (offset + length <= text.Length)
                {
                    yield return text.Substring(offset, length);
                }
                else
                {
                    yield return text.Substring(offset);
                }

                offset += length;
            }
        }

        /// <summary>
        /// The separator is regex-escaped, so it is matched literally. count caps the number of
        /// pieces: "a,b,c" with "," and 2 gives "a" and "b,c". The empty check runs after trimming,
        /// so "  " is dropped when both flags are set.
        /// </summary>
        public static IEnumerable<string> SplitByCount(this string text, string separator, int count, bool trimSubstrings = false, bool removeEmpty = false)
        {
            if (count <= 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (text == null)
            {
                yield break;
            }

            var re = new Regex(Regex.Escape(separator));

            var substrings = re.Split(text, count);

            foreach (var substring in substrings)
            {
                var s = trimSubstrings ? substring.Trim() : substring;
                if (!removeEmpty || !string.IsNullOrEmpty(s))
                {
                    yield return s;
                }
            }
        }

        /// <summary>
        /// Swaps '/', '+' and '=' for '_', '-' and '~'. Base64UrlDecode reverses this, so a round
        /// trip restores any text that is base64 output.
        /// </summary>
        public static string Base64UrlEncode(this string value) =>
               value.Replace("/", "_").
                   Replace("+", "-").
                   Replace("=", "~");

        public static string Base64UrlDecode(this string value) =>
            value.Replace("_", "/").
                Replace("-", "+").
                Replace("~", "=");

        /// <summary>
        /// Writes each UTF-8 byte as two uppercase hex digits: "Hi" gives "4869", or "48-69" with
        /// "-".
        /// </summary>
        public static string ConvertStringToHexDigits(this string value, string separator = "")
        {
            var bytes = System.Text.Encoding.UTF8.GetBytes(value);
            return string.Join(separator, bytes.Select(b => b.ToString("X2")));
        }

        public static string ConvertHexDigitsToString(this string hexDigits, string separator = "")
        {
            var bytes = hexDigits.ConvertHexDigitsToBytes(separator);
            return System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
        }
        
        /// <summary>
        /// Without a separator, reads the text as consecutive digit pairs. Any failure, such as an
        /// odd length, a bad digit or null input, returns an empty array, which cannot be told
        /// apart from empty input.
        /// </summary>
        public static byte[] ConvertHexDigitsToBytes(this string hexDigits, string separator = "")
        {
            try
            {
                return string.IsNullOrEmpty(separator) ? Enumerable.Range(0, hexDigits.Length).Where(x => x % 2 == 0).Select(x => Convert.ToByte(hexDigits.Substring(x, 2), 16)).ToArray() :
                           hexDigits.Split(new[] { separator }, StringSplitOptions.None).Select(x => Convert.ToByte(x, 16)).ToArray();
            }
            catch (Exception)
            {
                return new byte[] { };
            }

        }

        /// <summary>
        /// RoundtripKind keeps the kind the text implies: a trailing Z gives Utc, an offset gives
        /// Local, and neither gives Unspecified. With isUtc set, SpecifyKind relabels the result as
        /// Utc without shifting its clock value. Unparseable text returns null.
        /// </summary>
        public static DateTime? ConvertIsoToDate(this string dateString, bool isUtc = true)
        {
            if (DateTime.TryParse(dateString, null, DateTimeStyles.RoundtripKind, out DateTime dt))
            {
                return isUtc ? DateTime.SpecifyKind(dt, DateTimeKind.Utc) : dt;
            }
            return null;
        }

        /// <summary>
        /// The "s" format gives yyyy-MM-ddTHH:mm:ss with no fraction or offset. A null input
        /// returns null.
        /// </summary>
        public static string ConvertDateToIso(this DateTime? dateValue)
           => dateValue?.ToString("s", CultureInfo.InvariantCulture);

        /// <summary>
        /// Takes the text after the last dot, lower-cased: "a.tar.GZ" gives "gz". No dot, or a
        /// blank name, gives an empty string.
        /// </summary>
        public static string GetDefaultFileExtension(this string fileName)
        {
            string fileExt = string.Empty;
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                var parts = fileName.Split('.');
                if (parts.Count() > 1)
                {
                    fileExt = parts[parts.Count() - 1].ToLower();
                }
                
            }
            return fileExt;
        }
    }
}
