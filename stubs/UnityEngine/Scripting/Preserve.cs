// Stand-in for UnityEngine.Scripting (engine not rebuilt): the linker hint attribute.
using System;

namespace UnityEngine.Scripting
{
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public class PreserveAttribute : Attribute { }
}
