/*
 * Passes Serilog events to the host program's log. Each event is rendered with the given format
 * provider and sorted by level: Error and Fatal go to Error together with their exception, Warning
 * goes to Warn, and Verbose, Debug and Information go to Info. The extension method lets a logger
 * configuration add this sink with WriteTo.
 */
using System;
using Resto.Front.Api;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Plugin.Extension
{
    public class IikoSink : ILogEventSink
    {
        private readonly IFormatProvider formatProvider;

        public IikoSink(IFormatProvider formatProvider) => this.formatProvider = formatProvider;

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage(formatProvider);
            // Serilog orders its levels Verbose through Fatal, so this test also catches Fatal.
            if (logEvent.Level >= LogEventLevel.Error)
            {
                PluginContext.Log.Error(message, logEvent.Exception);
            }
            else if (logEvent.Level == LogEventLevel.Warning)
            {
                PluginContext.Log.Warn(message);
            }
            else
            {
                PluginContext.Log.Info(message);
            }
        }
    }

    public static class IikoSinkExtensions
    {
        public static LoggerConfiguration IikoSink(this LoggerSinkConfiguration loggerConfiguration, IFormatProvider formatProvider)
            => loggerConfiguration.Sink(new IikoSink(formatProvider));
    }
}
