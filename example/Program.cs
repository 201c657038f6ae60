using System;

namespace LanvoLix.AdvancedUtils.Example
{
    /// <summary>
    /// Prints the configured tenant's names and folders, then the relay's 3CX version and whether it
    /// matches the version given as the first argument.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            IApplicationMultiTenantHelper helper = new ApplicationMultiTenantHelper();
            foreach (var property in typeof(IApplicationMultiTenantHelper).GetProperties())
            {
                Console.WriteLine("{0}: {1}", property.Name, property.GetValue(helper));
            }

            var version = VersionUtils.Get3CXVersion();
            Console.WriteLine("3CX version: {0}", version);
            Console.WriteLine("Validate3CXVersion({0}): {1}", args[0], VersionUtils.Validate3CXVersion(args[0]));
        }
    }
}
