/*
 * Helpers that start, check and abort raw System.Threading threads. A thread counts as dead when
 * it is null or its ThreadState has the Stopped or Aborted flag. RunThreading starts a thread that
 * has not been started yet. Any exception it catches is written to the static ExceptionMessage,
 * which all callers share; a later failure overwrites an earlier message.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Web;

namespace ZalviTo
{
    /// <summary>
    /// Spravuje spousteni a odchytavani vlaken. Vsetne starce.
    /// </summary>
    public class NLThreads
    {
        public static string ExceptionMessage=string.Empty;
        public NLThreads()
        {
        }

        public static void CloseThreading (Thread thread, string hlaska)
        {
            if(thread != null)
            {
                // Thread.Abort is asked only for a non-null thread, so passing null does nothing.
                thread.Abort();
            }
            thread=null;
        }

        public static void	CloseThreading(Thread thread)
        {
            CloseThreading ( thread, string.Empty );
        }

        public static bool ThreadIsDead (Thread thread)
        {
            if(thread == null)
                return true;

            // ThreadState is a flags enum, so each state is tested with a bitwise AND rather than
            // with equality.
            if((thread.ThreadState & System.Threading.ThreadState.Stopped) != 0 
                || (thread.ThreadState & System.Threading.ThreadState.Aborted) != 0 
            )
                return true;
            return false;
        }

        /// <summary>
        /// zacita a hlidá vlakno a pokud je Unstarted, nebo skoncilo.
        /// Opetovne jej spusti.
        /// </summary>
        /// <param name="thread"></param>
        public static void	RunThreading (Thread thread, bool longLife)
        {
            try
            {
                // A thread that has already been started is not started again, because
                // Thread.Start on it would throw.
                if((thread.ThreadState & System.Threading.ThreadState.Unstarted) != 0)
                {
                    thread.Start();
                }

                if( (thread.ThreadState & System.Threading.ThreadState.Stopped) != 0 
                 || (thread.ThreadState & System.Threading.ThreadState.Aborted) != 0
                )
                {
                    thread = null;
                    
                    if(longLife)
                        RunThreading(thread, true);
                }
           }
           catch(Exception exc)
           {
                ExceptionMessage = exc.Message;
           }
		}
    }
}
