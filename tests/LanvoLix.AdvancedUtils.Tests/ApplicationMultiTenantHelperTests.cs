/*
 * Checks how ApplicationMultiTenantHelper turns a tenant and an application name into IIS,
 * service, database and folder names. The first two tests use the two-argument constructor, so no
 * configuration is involved. The last test checks what the parameterless constructor picks up.
 */
using System;
using System.IO;
using Xunit;

namespace LanvoLix.AdvancedUtils.Tests
{
    public class ApplicationMultiTenantHelperTests
    {
        private static readonly string ProgramData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        [Fact]
        public void NamesPerTenant()
        {
            // With tenant acme and application Portal, each name is "Portal acme"; only the pool
            // name gains the " AppPool" suffix.
            var tenant = new ApplicationMultiTenantHelper("acme", "Portal");
            Assert.True(tenant.IsMultitenantInstallation);
            Assert.Equal("Portal acme", tenant.IISSiteName);
            Assert.Equal("Portal acme AppPool", tenant.IISApplicationPoolName);
            Assert.Equal("Portal acme", tenant.WindowsServiceName);
            Assert.Equal("Portal acme", tenant.DatabaseName);

            // An empty tenant comes back as "default" and counts as single-tenant, so every name
            // drops the tenant part.
            var blank = new ApplicationMultiTenantHelper("", "Portal");
            Assert.Equal("default", blank.MyTenantName);
            Assert.False(blank.IsMultitenantInstallation);
            Assert.Equal("Portal", blank.IISSiteName);
            Assert.Equal("Portal AppPool", blank.IISApplicationPoolName);
            Assert.Equal("Portal", blank.WindowsServiceName);
            Assert.Equal("Portal", blank.DatabaseName);

            // Only lowercase "default" is taken as the single tenant; "Default" still counts as a
            // tenant name.
            var capitalised = new ApplicationMultiTenantHelper("Default", "Portal");
            Assert.True(capitalised.IsMultitenantInstallation);
            Assert.Equal("Portal Default", capitalised.IISSiteName);
            Assert.Equal("Portal Default", capitalised.DatabaseName);

            // An application name of only whitespace fails at construction with exactly this
            // message.
            var error = Assert.Throws<Exception>(() => new ApplicationMultiTenantHelper("acme", " "));
            Assert.Equal("ApplicationName is not configured", error.Message);
        }

        [Fact]
        public void WebFolders()
        {
            var helper = new ApplicationMultiTenantHelper("acme", "Portal");
            // The web root is a folder under common application data, named after the site name,
            // here "Portal acme"; Web.config sits directly inside it.
            var webRoot = Path.Combine(ProgramData, "LanvoLix\\Data\\Http\\wwwroot\\Portal acme");
            Assert.Equal(webRoot, helper.WebRootPath);
            Assert.Equal(Path.Combine(webRoot, "Web.config"), helper.WebConfigPath);
        }

        [Fact]
        public void ReadsTenantAndApplicationFromSettings()
        {
            // Expects tenant acme and application Portal from the test run's configuration, so
            // this test fails if those settings change.
            var helper = new ApplicationMultiTenantHelper();
            Assert.Equal("acme", helper.MyTenantName);
            Assert.Equal("Portal", helper.ApplicationName);
        }
    }
}
