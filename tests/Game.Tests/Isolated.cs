using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

namespace Game.Tests
{
    /// <summary>
    /// Runs a test in its own load context, with its own copy of the game, the stand-ins and the
    /// host, so each test starts with the static state of a new process.
    /// A test starts with: if (Isolated.Run(this)) return;
    /// </summary>
    public static class Isolated
    {
        static readonly string[] Own = { "Game", "Stubs", "Host", "GameServer", "Game.Tests" };

        class Context : AssemblyLoadContext
        {
            public Context() : base(true)
            {
            }

            protected override Assembly Load(AssemblyName name)
            {
                if (Array.IndexOf(Own, name.Name) < 0)
                    return null;
                return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
            }
        }

        /// <summary>
        /// In the default context: runs the calling test again in a new context and returns true.
        /// In a test's own context: returns false, so the test goes on.
        /// </summary>
        public static bool Run(object test, [CallerMemberName] string method = null)
        {
            if (AssemblyLoadContext.GetLoadContext(typeof(Isolated).Assembly) != AssemblyLoadContext.Default)
                return false;
            Context context = new Context();
            try
            {
                Assembly tests = context.LoadFromAssemblyName(typeof(Isolated).Assembly.GetName());
                Type type = tests.GetType(test.GetType().FullName);
                type.GetMethod(method).Invoke(Activator.CreateInstance(type), null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                context.Unload();
            }
            return true;
        }
    }
}
