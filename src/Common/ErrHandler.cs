using System;
using System.IO;

namespace Common
{
    public class ErrHandler
    {
        /// <summary>
        /// Appends the message, with the time, to App_Data/ErrorLog.txt under the application's
        /// folder.
        /// </summary>
        public static void WriteError(string message)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data");
            Directory.CreateDirectory(folder);
            File.AppendAllText(Path.Combine(folder, "ErrorLog.txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
        }
    }
}
