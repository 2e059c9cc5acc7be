/*
 * Plugin entry point for the iiko Front host. The constructor configures Serilog with Sentry and
 * IikoSink, initializes the view session and the MtsPremium plugin context, then starts
 * MtsPremium.Plugin. That plugin pushes its disposables onto a shared stack. Dispose undoes this
 * in reverse order: it stops the plugin, disposes the stack's entries, shuts down the view session
 * and flushes the logger. Start-up failures are caught and sent to the host log, so the host still
 * gets an instance even when start-up did not finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Awesome.Iiko.ViewSession;
using Plugin.Extension;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry;
using Sentry.Serilog;
using Serilog;
using Serilog.Events;

namespace Plugin
{
    [PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// MtsPremium.Plugin.Run fills this stack, so Dispose releases the subscriptions in the
        /// reverse of the order they were added.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();

            // An exception stops the remaining steps and is written only to the host log, because
            // Serilog may not be configured yet when it happens.
            try
            {
                InitializeComponents();

                ViewSession.Initialize();

                MtsPremium.Plugin.Run(subscriptions);
                
                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}", "iiko-mts-premium", "0.3.7.1", "dev");
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            // The logger is built first so that the start-up warning at the end of the constructor
            // reaches Sentry.
            InitializeLogger();
            MtsPremium.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            // Events go to both Sentry and IikoSink. On the Sentry side, Information and above
            // become breadcrumbs and only Warning and above become events, which is why the start
            // message is logged as a warning.
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", "iiko-mts-premium")
                .Enrich.WithProperty("SourceName", "plugin")
                .Enrich.WithProperty("ReleaseVersion", "0.3.7.1")
                .Enrich.WithProperty("ReleaseType", "dev")
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = "https://SENTRY_PUBLIC_KEY@sentry.example/46";
                    item.SendDefaultPii = true;
                    item.StackTraceMode = StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 300;
                    item.Environment = "dev";
                    item.Release = "0.3.7.1";

                    item.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    item.MinimumEventLevel = LogEventLevel.Warning;

                    item.DefaultTags.Add("ProjectName", "iiko-mts-premium");
                    item.DefaultTags.Add("SourceName", "plugin");
                    item.DefaultTags.Add("ReleaseVersion", "0.3.7.1");
                    item.DefaultTags.Add("ReleaseType", "dev");

                    AddIikoTags(item);
                })
                .WriteTo.IikoSink(null)
                .CreateLogger();
        }

        /// <summary>
        /// The host terminal and restaurant are read once, when the logger is built, so these tags
        /// stay fixed for the logger's lifetime. If either call throws, logger creation fails and
        /// the constructor's catch handles it.
        /// </summary>
        private static void AddIikoTags(SentrySerilogOptions item)
        {
            var terminal = PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal.Name);

            var restaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", restaurant.Name);
            item.DefaultTags.Add("DepartmentCode", restaurant.DepartmentCode);
        }

        public void Dispose()
        {
            try
            {
                MtsPremium.Plugin.Stop();
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException)
            {
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Each disposal is wrapped on its own so that one failure does not leave the rest
            // undisposed. InvalidComObjectException is ignored without logging.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (System.Runtime.InteropServices.InvalidComObjectException)
                {
                }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // After this flush, Serilog no longer routes events to its sinks, so the final message
            // goes through the host log instead.
            Log.CloseAndFlush();
            
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
