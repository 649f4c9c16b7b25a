// Stand-in for Unity's console (UnityEngine.Debug): one line a message on standard output; a line equal
// to the one before is counted instead of printed again, and the count is printed when another line comes.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static string last;
        private static int repeats;

        public static void Log(object message) => Write(message?.ToString());
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogError(object message) => Write("Error: " + message);

        private static void Write(string line)
        {
            lock (typeof(Debug))
            {
                if (line == last)
                {
                    repeats++;
                    return;
                }
                Flush();
                last = line;
                Console.WriteLine(line);
            }
        }

        /// <summary>Stand-in only: prints the count of the lines collapsed into the last one, and starts afresh.</summary>
        public static void Flush()
        {
            lock (typeof(Debug))
            {
                if (repeats > 0)
                    Console.WriteLine($"  (repeated {repeats} more time{(repeats == 1 ? "" : "s")})");
                repeats = 0;
                last = null;
            }
        }
    }
}
