using System;

namespace WexInstaller.Core
{
    /// <summary>
    /// Writes the installer's log as timestamped lines on the console.
    /// </summary>
    public static class Logger
    {
        public static void LogInformation(string message)
        {
            Write("Information", message);
        }

        public static void LogWarning(string message)
        {
            Write("Warning", message);
        }

        private static void Write(string kind, string message)
        {
            Console.WriteLine("{0:yyyy-MM-dd HH:mm:ss} {1}: {2}", DateTime.Now, kind, message);
        }
    }
}
