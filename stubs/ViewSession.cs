// Stand-in for the Awesome.Iiko.ViewSession library, which is not served: the desktop windows
// it hosts for the plug-in don't run here, so starting and shutting it down do nothing.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
