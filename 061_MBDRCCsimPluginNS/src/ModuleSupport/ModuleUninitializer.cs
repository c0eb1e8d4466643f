/*
 * Keeps a process-wide stack of event handlers and runs them when the application domain unloads
 * or the process exits. A static constructor creates the lock object and the single instance,
 * whose constructor subscribes one callback to both AppDomain events. AddHandler pushes handlers
 * under the lock, and the callback invokes them under that same lock, most recently added first.
 * Also defines a serializable exception type.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using System.Security;
using System.Runtime.Serialization;
using System.Threading;


[module: UnverifiableCode]
namespace ModuleSupport
{
    internal class ModuleUninitializer : Stack
    {
        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool flag = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // This overload records whether the lock was actually taken, so the finally block
                // exits the monitor only when it was acquired.
                Monitor.Enter(@lock, ref flag);
                // Prepares the delegate ahead of time so it can run during unload inside a
                // constrained execution region.
                RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
            }
            finally
            {
                if (flag)
                {
                    Monitor.Exit(@lock);
                }
            }
        }
        
        [SecurityCritical]
        static ModuleUninitializer()
        {
            // The lock is assigned before the instance is created, so both exist before any
            // AddHandler call can reach them.
            @lock = new object();
            _ModuleUninitializer = new ModuleSupport.ModuleUninitializer();
        }

        private static object @lock;
        internal static ModuleSupport.ModuleUninitializer _ModuleUninitializer;
        [SecuritySafeCritical]
        private ModuleUninitializer() : base()
        {
            EventHandler val = new EventHandler(SingletonDomainUnload);
            AppDomain @this = AppDomain.CurrentDomain;
            
            @this.DomainUnload += val;
            
            @this.ProcessExit += val;
        }

        [PrePrepareMethod]
        [SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool flag = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref flag);
                // A Stack enumerates from top to bottom, so handlers run in reverse order of
                // registration. They are not popped, so they stay on the stack afterwards.
                IEnumerator enumerator = base.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        ((EventHandler)enumerator.Current).Invoke(source, arguments);
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            finally
            {
                if (flag)
                {
                    Monitor.Exit(@lock);
                }
            }
        }
    }

    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : Exception
    {
        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        
        public OpenMPWithMultipleAppdomainsException() : base()
        {
        }
    }
}
