using System.Linq;
using System.Reflection;

namespace Schilderwald.Tests
{
    static class Paths
    {
        static string Meta(string key)
        {
            return typeof(Paths).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == key).Value;
        }

        public static readonly string Game = Meta("GameDir");
        public static readonly string Data = Meta("DataDir");
    }
}
