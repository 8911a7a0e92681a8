// Stand-in for the engine's start-up calls: runs an assembly's [RuntimeInitializeOnLoadMethod] static methods of one load type.
using System;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class RuntimeInitialize
    {
        public static void Run(Assembly assembly, RuntimeInitializeLoadType loadType)
        {
            foreach (Type type in assembly.GetTypes())
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    RuntimeInitializeOnLoadMethodAttribute attribute = method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (attribute != null && attribute.loadType == loadType && method.GetParameters().Length == 0 && !method.ContainsGenericParameters)
                    {
                        try
                        {
                            method.Invoke(null, null);
                        }
                        catch (TargetInvocationException exception)
                        {
                            Debug.LogException(exception.InnerException ?? exception);
                        }
                    }
                }
            }
        }
    }
}
