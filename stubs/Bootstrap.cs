// Stand-in for the protector's start-up routine, which is not in the source: it does nothing.
namespace Bootstrap
{
    public static class Startup
    {
        public static void Initialize()
        {
        }
    }
}
