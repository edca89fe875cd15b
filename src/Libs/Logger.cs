/*
 * Stamps each message with UTC time to ten-thousandths of a second and writes it to the console
 * and to a log file.
 */
using System;
using System.IO;

namespace SolsaVik.Libs
{
    public static class Logger
    {
        private static readonly object WriterLock = new object();
        /// <summary>
        /// Opened when the class is first used, overwriting earlier content, with a path relative
        /// to the current working directory.
        /// </summary>
        private static StreamWriter lwriter = new StreamWriter("logs\\UpdateCheck.log", false) { AutoFlush = true };
        public static void Log(string msg)
        {
            Console.WriteLine("[" + DateTime.UtcNow.ToString("HH:mm:ss.ffff") + "] " + msg);
            // The lock keeps lines from concurrent callers from interleaving in the file.
            lock (WriterLock)
            {
                lwriter.WriteLine("[" + DateTime.UtcNow.ToString("HH:mm:ss.ffff") + "] " + msg);
            }
        }
    }
}
