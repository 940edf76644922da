using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;

namespace GARDENOR.Library.My
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "8.0.0.0")]
    [Microsoft.VisualBasic.CompilerServices.StandardModuleAttribute()]
    [Microsoft.VisualBasic.HideModuleName()]
    internal static class MyProject
    {
        [System.ComponentModel.Design.HelpKeywordAttribute("My.Computer")]
        internal static GARDENOR.Library.My.MyComputer Computer
        {
            [DebuggerHidden]
            get
            {
                return m_ComputerObjectProvider.GetInstance;
            }
        }
        [System.ComponentModel.Design.HelpKeywordAttribute("My.Application")]
        internal static GARDENOR.Library.My.MyApplication Application
        {
            [DebuggerHidden]
            get
            {
                return m_AppObjectProvider.GetInstance;
            }
        }
        [System.ComponentModel.Design.HelpKeywordAttribute("My.User")]
        internal static Microsoft.VisualBasic.ApplicationServices.User User
        {
            [DebuggerHidden]
            get
            {
                return m_UserObjectProvider.GetInstance;
            }
        }
        [System.ComponentModel.Design.HelpKeywordAttribute("My.WebServices")]
        internal static MyWebServices WebServices {
            [DebuggerHidden]
            get {
                return m_MyWebServicesObjectProvider.GetInstance;
            }
        }
        [Microsoft.VisualBasic.MyGroupCollectionAttribute("System.Web.Services.Protocols.SoapHttpClientProtocol", "Create__Instance__", "Dispose__Instance__", "")]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        internal sealed class MyWebServices {
            [EditorBrowsableAttribute(EditorBrowsableState.Never)]
            [DebuggerHidden]
            public override bool Equals(object o)
            {
                return base.Equals(RuntimeHelpers.GetObjectValue(o));
            }
            [EditorBrowsableAttribute(EditorBrowsableState.Never)]
            [DebuggerHidden]
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
            [EditorBrowsableAttribute(EditorBrowsableState.Never)]
            [DebuggerHidden]
            internal new System.Type GetType()
            {
                return typeof(MyWebServices);
            }
            [EditorBrowsableAttribute(EditorBrowsableState.Never)]
            [DebuggerHidden]
            public override string ToString()
            {
                return base.ToString();
            }
            [DebuggerHidden]
            private static T Create__Instance__<T>(T instance) where T : new()
             {
                if (instance == null) 
                {
                    return new T();
                }
                else 
                {
                    return instance;
                }
            }

            [DebuggerHidden]
            private void Dispose__Instance__<T>(ref T instance)
            {
                instance = default(T);
            }
            [EditorBrowsableAttribute(EditorBrowsableState.Never)]
            [DebuggerHidden]
            public MyWebServices()
            {
            }
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [System.Runtime.InteropServices.ComVisible(false)]
        internal sealed class ThreadSafeObjectProvider<T> where T : new() {
            private readonly Microsoft.VisualBasic.MyServices.Internal.ContextValue<T> m_Context;

            internal T GetInstance
            {
                [DebuggerHidden]
                get
                {
                    if (m_Context.Value == null)
                    {
                        m_Context.Value = new T();
                    }
                    return m_Context.Value;
                }
            }
            [EditorBrowsableAttribute(EditorBrowsableState.Never)]
            [DebuggerHidden]
            public ThreadSafeObjectProvider()
            {
                m_Context = new Microsoft.VisualBasic.MyServices.Internal.ContextValue<T>();
            }
        }

        private static readonly ThreadSafeObjectProvider<GARDENOR.Library.My.MyComputer> m_ComputerObjectProvider = new ThreadSafeObjectProvider<GARDENOR.Library.My.MyComputer>();

        private static readonly ThreadSafeObjectProvider<GARDENOR.Library.My.MyApplication> m_AppObjectProvider = new ThreadSafeObjectProvider<GARDENOR.Library.My.MyApplication>();

        private static readonly ThreadSafeObjectProvider<Microsoft.VisualBasic.ApplicationServices.User> m_UserObjectProvider = new ThreadSafeObjectProvider<Microsoft.VisualBasic.ApplicationServices.User>();

        private static readonly ThreadSafeObjectProvider<MyProject.MyWebServices> m_MyWebServicesObjectProvider = new ThreadSafeObjectProvider<MyProject.MyWebServices>();
    }
}
