// Working replacement for Zenject's attributes, exception and lifecycle interfaces as src uses them.
using System;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
        /// <summary>
        /// Zenject's attribute also has Source; this one carries only Id and Optional.
        /// </summary>
        public object Id { get; set; }

        public bool Optional { get; set; }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }

        public ZenjectException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public interface IInitializable
    {
        void Initialize();
    }

    public interface ITickable
    {
        void Tick();
    }
}
