/*
 * Keeps a shared, duplicate-free set of host names that have reported authentication failures,
 * letting callers record, clear and query a host's failure state.
 */
using System.Collections;

namespace SentryVmVMwareDataCollector
{
    internal class EsxHostAuthFailures
    {
        /// <summary>
        /// Every access locks this list, so the three methods can be called from several threads at
        /// once.
        /// </summary>
        protected static ArrayList authFailures = new ArrayList();

        internal static void ReportFailure(string host)
        {
            lock (authFailures)
            {
                if (!authFailures.Contains(host))
                {
                    authFailures.Add(host);
                }
            }
        }

        internal static void Remove(string host)
        {
            lock (authFailures)
            {
                if (authFailures.Contains(host))
                {
                    authFailures.Remove(host);
                }
            }
        }

        internal static bool HasFailure(string host)
        {
            bool result = false;

            lock (authFailures)
            {
                if (authFailures.Contains(host))
                {
                    result = true;
                }
            }

            return result;
        }
    }
}
