using System;
using System.Threading.Tasks;

using VelraTro.CAP.Models;

namespace VelraTro.CAP
{
    /// <summary>
    /// CAP's publisher with two more overloads: a delayed publish, and a publish to a service route.
    /// </summary>
    public interface ICapPublisher : DotNetCore.CAP.ICapPublisher
    {
        Task PublishAsync<T>(string name, T content, TimeSpan delay);

        Task PublishAsync<T>(Target target, T content);
    }
}
