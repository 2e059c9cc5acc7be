/*
 * Checks the plug-in entry point against the stub host. xUnit builds a new instance for each test,
 * so the constructor resets the static PluginContext to a fresh text log, terminal and restaurant.
 * Each test then creates an EntryPoint and checks either the host log text or the event that
 * Sentry is about to send.
 */
using System;
using System.IO;
using Plugin;
using Resto.Front.Api;
using Sentry;
using Xunit;

public class EntryPointTests
{
    /// <summary>
    /// A fixed "\n" keeps the expected strings the same whatever the platform's line ending is.
    /// </summary>
    private readonly StringWriter hostLog = new StringWriter { NewLine = "\n" };

    public EntryPointTests()
    {
        PluginContext.Log = new HostLog(hostLog);
        var terminal = new Terminal { Id = Guid.NewGuid(), Name = "Till 7" };
        PluginContext.Operations = new HostOperations(terminal, new Restaurant { Name = "Harbour", DepartmentCode = "H-07" });
    }

    [Fact]
    public void LoadAndUnloadAreLoggedToTheHost()
    {
        new EntryPoint().Dispose();

        // The whole log is compared, so any extra or reordered host line fails this test.
        var expected = "INFO MtsPremium started\n"
            + "WARN Start project:\"iiko-mts-premium\", version:\"0.3.7.1\", env:\"dev\"\n"
            + "INFO MtsPremium stopped\nINFO Plugin stopped.\n";
        Assert.Equal(expected, hostLog.ToString());
    }

    [Fact]
    public void MissingRestaurantIsLoggedNotThrown()
    {
        // Replaces the constructor's setup with a null restaurant, which must show up as an ERROR
        // line rather than an exception.
        PluginContext.Operations = new HostOperations(new Terminal(), null);

        new EntryPoint();

        Assert.Contains("ERROR ", hostLog.ToString());
    }

    [Fact]
    public void WarningsReachSentryTaggedWithTheHost()
    {
        SentryEvent sent = null;
        var plugin = new EntryPoint();
        // The processor stores each event it sees, so sent ends up holding the event built from
        // the warning below.
        SentrySdk.ConfigureScope(scope => scope.AddEventProcessor(e => sent = e));

        // The template renders as "Check 42 failed", and it reaches Sentry only if the plug-in's
        // minimum event level is Warning or lower.
        Serilog.Log.Warning("Check {Number} failed", 42);
        plugin.Dispose();

        Assert.Equal("Check 42 failed", sent.Message.Message);
        Assert.Equal("Till 7", sent.Tags["TerminalName"]);
        Assert.Equal("H-07", sent.Tags["DepartmentCode"]);
        // The Information-level start message is expected as a breadcrumb rather than as an event.
        Assert.Contains(sent.Breadcrumbs, crumb => crumb.Message == "MtsPremium started");
    }
}
