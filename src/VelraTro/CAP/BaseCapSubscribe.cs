using System;

using DotNetCore.CAP;

namespace VelraTro.CAP
{
    /// <summary>
    /// Marks a subscriber for CAP, which looks for ICapSubscribe among the registered services.
    /// </summary>
    public abstract class BaseCapSubscribe : ICapSubscribe
    {
        protected BaseCapSubscribe(IServiceProvider provider)
        {
        }
    }
}
