using System.Linq;
using System.Reflection;
using System.Text;

namespace Schilderwald.Tests
{
    static class Paths
    {
        static string Meta(string key)
        {
            return typeof(Paths).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == key).Value;
        }

        static Paths()
        {
            // The sample data of the German language folder is in code page 850.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public static readonly string Game = Meta("GameDir");
        public static readonly string Data = Meta("DataDir");
    }
}
