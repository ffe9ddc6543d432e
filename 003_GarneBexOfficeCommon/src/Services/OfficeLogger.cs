/*
 * Appends timestamped lines to one log file under the user's application data folder and shows
 * error message boxes. The path is computed once, the first time the class is used, and its
 * folders are created then. Log makes sure the file exists and then appends through
 * WriteToLogFile. The two display methods search error text for fixed connection phrases to pick
 * either the connection message or the general message.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using GarneBex.BusinessObjects.Environment;

namespace GarneBex.OfficeCommon.Services
{
    public class OfficeLogger
    {
        /// <summary>
        /// These phrases are matched as case-sensitive substrings, so text such as "Problem
        /// connecting" with a capital P does not match ConnectionErrorPattern2.
        /// </summary>
        private const string ConnectionErrorPattern1 = "remote name could not be resolved";
        private const string ConnectionErrorPattern2 = "problem connecting";
        private const string ConnectionErrorPattern3 = "connection was closed";
        private const string ConnectionErrorPattern4 = "underlying connection was closed";
        private const string ConnectionErrorPattern5 = "error while processing your request";
        private const string ConnectionErrorPattern6 = "connect to the remote server";
        private const string ConnectionErrorDisplayMessage = "You must be connected to the internet to access this service. Please restore your connection and try again.";
        private const string GeneralErrorDisplayMessage = "An error has occurred, please check logs for more information.";
        private const string ErrorCaption = "GarneBex";

        /// <summary>
        /// A static initializer sets this, so the folders are created the first time any member of
        /// the class is touched, before any logging call runs.
        /// </summary>
        private static readonly string _fullLogFilePath = FullLogPath();

        public static void Log(string logText)
        {
            // DateTime.Now is formatted with the current culture, so the timestamp layout depends
            // on the machine's settings.
            var line = "(" + DateTime.Now + ") " + logText;
            CreateLogFile();
            WriteToLogFile(line + Environment.NewLine);
        }

        public static void LogBlankLine()
        {
            WriteToLogFile(Environment.NewLine);
        }

        public static void DeleteLogFile()
        {
            var logFile = new FileInfo(_fullLogFilePath);
            // The file length in bytes is divided by 1024 and then compared with 1024. A
            // 2,097,152-byte file gives 2048, so it is deleted; a file of 1,048,576 bytes or less
            // is kept.
            if (logFile.Exists && ConvertKilobytesToMegabytes(logFile.Length) > 1024d)
            {
                File.Delete(_fullLogFilePath);
            }
        }

        public static void LogStackTrace(string additionalMessage)
        {
            Log("LogStackTrace **********************************");
            Log("****** " + additionalMessage);

            var stackTrace = new StackTrace(true);
            if (stackTrace.GetFrames() == null)
                return;

            // The loop starts at index 2 and stops before index 5, so it logs at most three
            // frames. If FrameCount is 3, only frame 2 is logged.
            for (int i = 2; i < Math.Min(5, stackTrace.FrameCount); i++)
            {
                Log(string.Format("     {0}", stackTrace.GetFrame(i).GetMethod()));
            }

            LogBlankLine();
        }

        public static void DisplayGenaralError(Exception ex)
        {
            if (ContainsConnectionError(ex.Message))
            {
                MessageBox.Show(ConnectionErrorDisplayMessage, ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            MessageBox.Show(GeneralErrorDisplayMessage, ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        public static void DisplayGarneBexError(GarneBexException e)
        {
            // A null Error falls through to the general message. Both ClientMessage and
            // DebugInformation are checked for connection phrases.
            if (e.Error != null && (ContainsConnectionError(e.Error.ClientMessage) || ContainsConnectionError(e.Error.DebugInformation)))
            {
                MessageBox.Show(ConnectionErrorDisplayMessage, ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            MessageBox.Show(GeneralErrorDisplayMessage, ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        private static bool ContainsConnectionError(string message)
        {
            // Returning false for null lets callers pass optional message fields without checking
            // them first.
            if (message == null)
                return false;

            return message.Contains(ConnectionErrorPattern1)
                || message.Contains(ConnectionErrorPattern2)
                || message.Contains(ConnectionErrorPattern3)
                || message.Contains(ConnectionErrorPattern4)
                || message.Contains(ConnectionErrorPattern5)
                || message.Contains(ConnectionErrorPattern6);
        }

        private static void CreateLogFile()
        {
            if (File.Exists(_fullLogFilePath))
                return;

            // The stream is flushed and closed straight away, so the append in WriteToLogFile can
            // open the file again.
            var stream = File.Create(_fullLogFilePath);
            stream.Flush();
            stream.Close();
        }

        private static void WriteToLogFile(string text)
        {
            // Any exception from creating, opening or writing the file is caught here and dropped,
            // so this method does not throw to its caller.
            try
            {
                if (!File.Exists(_fullLogFilePath))
                    CreateLogFile();

                var stream = File.Open(_fullLogFilePath, FileMode.Append, FileAccess.Write);
                // The byte count is text.Length, which assumes one ASCII byte per character. A
                // character outside ASCII is written as '?'.
                stream.Write(Encoding.ASCII.GetBytes(text), 0, text.Length);
                stream.Flush();
                stream.Close();
            }
            catch (Exception)
            {
            }
        }

        private static double ConvertKilobytesToMegabytes(long kilobytes)
        {
            return kilobytes / 1024f;
        }

        private static string FullLogPath()
        {
            // Backslash separators are joined by hand, which gives a path of the form
            // AppData\GarneBex\logs\GarneBexExcelAddInLog.txt.
            var appFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\GarneBex";
            var logFolder = appFolder + "\\logs";
            var logFile = logFolder + "\\GarneBexExcelAddInLog.txt";

            if (!Directory.Exists(appFolder))
                Directory.CreateDirectory(appFolder);

            if (!Directory.Exists(logFolder))
                Directory.CreateDirectory(logFolder);

            return logFile;
        }
    }
}
