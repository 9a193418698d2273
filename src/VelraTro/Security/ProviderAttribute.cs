/*
 * Names a provider class, so that a lookup by a name such as "demo" finds that class.
 */
using System;

namespace VelraTro.Security
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ProviderAttribute : Attribute
    {
        public ProviderAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
