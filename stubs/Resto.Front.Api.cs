// Stand-in for the host program's Resto.Front.Api library: only what the plug-in calls, no licence check.
using System;
using System.IO;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public static class PluginContext
    {
        public static HostLog Log { get; set; }

        public static HostOperations Operations { get; set; }
    }

    public class HostLog
    {
        private readonly TextWriter writer;

        public HostLog(TextWriter writer) => this.writer = writer;

        public void Info(string message) => writer.WriteLine("INFO " + message);

        public void Warn(string message) => writer.WriteLine("WARN " + message);

        public void Error(string message, Exception exception) => writer.WriteLine("ERROR " + message + " " + exception);
    }

    public class HostOperations
    {
        private readonly Terminal terminal;
        private readonly Restaurant restaurant;

        public HostOperations(Terminal terminal, Restaurant restaurant)
        {
            this.terminal = terminal;
            this.restaurant = restaurant;
        }

        public Terminal GetHostTerminal() => terminal;

        public Restaurant GetHostRestaurant() => restaurant;
    }

    public class Terminal
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }

    public class Restaurant
    {
        public string Name { get; set; }

        public string DepartmentCode { get; set; }
    }
}

namespace Resto.Front.Api.Attributes
{
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}
