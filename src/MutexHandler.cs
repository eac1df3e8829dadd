/*
 * Gives exclusive access across processes through one system-wide named mutex: the constructor
 * waits for it or throws TimeoutException, and Dispose releases it, so the object's lifetime in a
 * using block is the exclusive section.
 */
namespace TagTool
{
    using System;
    using System.Reflection;
    using System.Threading;
    using System.Security.AccessControl;
    using System.Security.Principal;

    /// <summary>
    /// Grants exclusive access across all processes on the system (using a global, named mutex)
    /// Used like this:
    /// using (MutexHandler mutexHandler = new MutexHandler())
    /// {
    ///   // Do somthing exlusively here
    /// }
    /// </summary>
    public class MutexHandler : IDisposable
    {
        protected Mutex m_Mutex;
        protected bool m_HasHandle;

        public MutexHandler(int waitTimeout = 500)
        {
            // magic makes mutex globally uniqe
            String guid = ((System.Runtime.InteropServices.GuidAttribute)
              System.Reflection.Assembly.GetExecutingAssembly().
              GetCustomAttributes(typeof(System.Runtime.InteropServices.GuidAttribute), false).GetValue(0))
              .Value.ToString();

            // The name is the assembly's GUID in braces under the Global\ prefix, so every process
            // running this assembly shares one mutex across sessions; the doubled braces are
            // format escapes.
            var mutexId = string.Format("Global\\{{{0}}}", guid);
            bool createdNew;
            // Everyone (the world SID) gets full control so processes of other users can open the
            // same mutex.
            var allowEveryoneRule =
                new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                                  MutexRights.FullControl, AccessControlType.Allow);
            var securitySettings = new MutexSecurity();
            securitySettings.AddAccessRule(allowEveryoneRule);

            m_Mutex = new Mutex(false, mutexId, out createdNew, securitySettings);
            try
            {
                m_HasHandle = m_Mutex.WaitOne(waitTimeout, false);
                if (m_HasHandle == false)
                {
                    m_Mutex.Dispose();
                    throw new TimeoutException("Timeout waiting for exclusive access");
                }
            }
            catch (AbandonedMutexException)
            {
                // An abandoned mutex still passes ownership to this thread, so it counts as
                // acquired and Dispose must release it.
                m_HasHandle = true;
            }
        }

        public void Dispose()
        {
            if (m_HasHandle)
            {
                m_Mutex.ReleaseMutex();
            }
            m_Mutex.Dispose();
        }
    }
}
