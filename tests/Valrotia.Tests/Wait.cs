using System;
using System.Threading;

namespace Valrotia.Tests
{
    static class Wait
    {
        /// <summary>
        /// Polls until the condition holds, for at most the given seconds.
        /// </summary>
        public static bool Until(Func<bool> condition, double seconds = 20)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                    return false;
                Thread.Sleep(50);
            }
            return true;
        }
    }
}
