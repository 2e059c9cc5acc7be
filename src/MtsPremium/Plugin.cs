/*
 * Logs the MtsPremium module's start and stop through a logger tagged with this Plugin class.
 * Initialize must run first, and after the global Serilog logger is set, because ForContext binds
 * to the logger current at that call.
 */
using System;
using System.Collections.Generic;
using Serilog;

namespace Plugin.MtsPremium
{
    public static class PluginContext
    {
        public static ILogger Log { get; private set; }

        public static void Initialize() => Log = Serilog.Log.ForContext(typeof(Plugin));
    }

    public static class Plugin
    {
        public static void Run(Stack<IDisposable> subscriptions) => PluginContext.Log.Information("MtsPremium started");

        public static void Stop() => PluginContext.Log.Information("MtsPremium stopped");
    }
}
