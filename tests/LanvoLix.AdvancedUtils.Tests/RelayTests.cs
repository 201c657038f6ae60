/*
 * Runs ApplicationMultiTenantHelper and VersionUtils against a local Relay that answers a version
 * and tenant number 7. The tests check the 3CX folders derived from these answers, the major.minor
 * version, and how a missing version is logged and thrown. Each test disposes its relays so the
 * port is free for the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace LanvoLix.AdvancedUtils.Tests
{
    /// <summary>
    /// Everything that asks the relay at the configured port, in one class so that no two run at once.
    /// </summary>
    public class RelayTests
    {
        /// <summary>
        /// Parameterless calls are expected to reach this port, so it must match the relay port in
        /// the test run's configuration.
        /// </summary>
        private const int ConfiguredPort = 8123;

        private static readonly string ProgramData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        private static Relay StartRelay(string version, int port = ConfiguredPort)
        {
            // The version string varies per test, while the tenant number is always 7.
            return new Relay(port, new Dictionary<string, string> { { "parameters/VERSION", version }, { "tenantnumber", "7" } });
        }

        [Fact]
        public void TCXDataFoldersFollowTheRelay()
        {
            using (var relay = StartRelay("14.0.1234"))
            {
                var helper = new ApplicationMultiTenantHelper("acme", "Portal");
                var root = Path.Combine(ProgramData, "3CX\\Instance7\\");
                // With version 14 and tenant number 7, the root is "3CX\Instance7\" under common
                // application data, with the voicemail and prompt folders below it.
                Assert.Equal(root, helper.TenantTCXProgramDataRoot);
                Assert.Equal(Path.Combine(root, "Data\\Ivr\\Voicemail\\Extensions"), helper.TenantVoicemailExtensionsPath);
                Assert.Equal(Path.Combine(root, "Data\\Ivr\\Prompts"), helper.TenantPromptsPath);
                // Each path is counted once across three property reads, so the test requires the
                // helper to ask the relay only once.
                Assert.Equal(1, relay.Requests["parameters/VERSION"]);
                Assert.Equal(1, relay.Requests["tenantnumber"]);

                var defaultTenant = new ApplicationMultiTenantHelper("default", "Portal");
                Assert.Equal(Path.Combine(ProgramData, "3CX\\Instance1\\"), defaultTenant.TenantTCXProgramDataRoot);
                // The default tenant maps to Instance1 without asking for a tenant number, so the
                // count stays at 1.
                Assert.Equal(1, relay.Requests["tenantnumber"]);
            }
            using (StartRelay("12.5.39000"))
            {
                // With a 12.5 version, the root is instead "3CX" followed by the tenant name, here
                // "3CXacme\".
                Assert.Equal(Path.Combine(ProgramData, "3CXacme\\"), new ApplicationMultiTenantHelper("acme", "Portal").TenantTCXProgramDataRoot);
            }
        }

        [Fact]
        public void Get3CXVersionGivesMajorMinor()
        {
            // A second relay one port up checks that the host and port overload asks that relay
            // and not the configured one.
            using (StartRelay("14.0.1234"))
            using (StartRelay("15.1.200", ConfiguredPort + 1))
            {
                // "14.0.1234" is cut to its first two parts, "14.0".
                Assert.Equal("14.0", VersionUtils.Get3CXVersion());
                Assert.Equal("15.1", VersionUtils.Get3CXVersion("localhost", ConfiguredPort + 1));
            }
        }

        [Fact]
        public void Get3CXVersionWithoutVersionLogsAndRethrows()
        {
            var log = new StringWriter();
            var standardError = Console.Error;
            // The logger writes to standard error, so swapping in a StringWriter lets the test
            // read what was logged. The finally block puts standard error back even when an
            // assertion fails.
            Console.SetError(log);
            try
            {
                // With no values, the relay answers 404 for the version.
                using (new Relay(ConfiguredPort, new Dictionary<string, string>()))
                {
                    var error = Assert.Throws<Exception>(() => VersionUtils.Get3CXVersion());
                    Assert.Equal("Unable to read version from relay in 3CX", error.Message);
                }
            }
            finally
            {
                Console.SetError(standardError);
            }
            // The log line must name VersionUtils as its source and carry the same message as the
            // exception.
            Assert.Contains("VersionUtils", log.ToString());
            Assert.Contains("Unable to read version from relay in 3CX", log.ToString());
        }

        [Fact]
        public void Validate3CXVersionComparesMajorMinor()
        {
            using (StartRelay("14.0.1234"))
            {
                // Only major.minor is compared: "14.0" matches "14.0.1234", while "15.0" does not.
                Assert.True(VersionUtils.Validate3CXVersion("14.0"));
                Assert.False(VersionUtils.Validate3CXVersion("15.0"));
            }
        }
    }
}
