/*
 * Implements ILogger<TLogger> with a level filter that accepts only levels above Debug
 * (Information, Warning, Error, Critical and None), and with scopes that are the no-op NullScope.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions.Internal;
using System;

namespace BelriNex.Services.Logging
{
    public class SystemDebugLogger<TLogger> : ILogger<TLogger>
    {
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            // Trace and Debug return here, before the formatter is called.
            if (!IsEnabled(logLevel))
            {
                return;
            }

            var message = formatter(state, exception);
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            return (logLevel > LogLevel.Debug);
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            return NullScope.Instance;
        }
    }
}
