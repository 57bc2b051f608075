/*
 * Holds one process-wide Autofac container: the first non-null assignment is kept, later
 * assignments are ignored, and reading it before any assignment throws.
 */
using System;
using Autofac;

namespace BelriNex.Utils
{
    public class DependencyInjection
    {
        private static IContainer _container;

        public static IContainer Container
        {
            get => _container ?? throw new InvalidOperationException("Dependency Container was not registered yet.");
            set
            {
                if (_container != null) return;

                // Only the first registration is kept
                _container = value;
            }
        }
    }
}
