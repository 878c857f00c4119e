/*
 * Empty marker types the C# compiler needs for init-only setters and module initializers when the
 * target framework lacks them.
 */
namespace System.Runtime.CompilerServices
{
    internal sealed class IsExternalInit
    {
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
