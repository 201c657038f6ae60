/*
 * Derives the names and folders one installation uses from a tenant name and an application name:
 * web root and Web.config path, IIS site and pool names, Windows service and database names, and
 * the tenant's 3CX data folders. Each name is the application name plus a space and the tenant
 * name, except for the default tenant, which keeps the bare name. The 3CX folders depend on the
 * 3CX version and the tenant number, each fetched through the relay services client on first use
 * and then cached in the instance.
 */
using System;
using System.Globalization;
using System.IO;
using System.Configuration;
using FenriTia.RelayServices.Data.ClassFiles;
using FenriTia.RelayServices.Data.TCXClones;
using FenriTia.Logging;
using FenriTia.RelayServices.Client;

namespace LanvoLix.AdvancedUtils
{
    public class ApplicationMultiTenantHelper : IApplicationMultiTenantHelper
    {
        /// <summary>
        /// Blank tenant names fall back to this value, and every name builder then leaves the
        /// tenant suffix off.
        /// </summary>
        private const string _DefaultTenantName = "default";
        private const string _WebConfigFileName = "Web.config";
        private const string _IISApplicationPoolNameSuffix = "AppPool";

        public ApplicationMultiTenantHelper(string tenantName, string applicationName)
        {
            SetApplicationSpecificVariables(tenantName, applicationName);
        }

        /// <summary>
        /// Reads the TenantName and ApplicationName keys from appSettings; a missing TenantName
        /// becomes the default tenant, while a missing ApplicationName throws in
        /// SetApplicationSpecificVariables.
        /// </summary>
        public ApplicationMultiTenantHelper()
        {
            var tenantName = System.Configuration.ConfigurationManager.AppSettings["TenantName"];
            var applicationName = System.Configuration.ConfigurationManager.AppSettings["ApplicationName"];

            SetApplicationSpecificVariables(tenantName, applicationName);
        }

        /// <summary>
        /// Null, empty or whitespace tenant names become the default tenant, but the application
        /// name has no fallback, so a blank one throws and no instance is created.
        /// </summary>
        private void SetApplicationSpecificVariables(string tenantName, string applicationName)
        {
            if (string.IsNullOrWhiteSpace(tenantName)) tenantName = _DefaultTenantName;
            if (string.IsNullOrWhiteSpace(applicationName)) throw new Exception("ApplicationName is not configured");

            MyTenantName = tenantName;
            ApplicationName = applicationName;
        }

        /// <summary>
        /// Compared exactly, as the name builders below compare, so "Default" is a tenant of its own.
        /// </summary>
        public bool IsMultitenantInstallation { get { return MyTenantName != _DefaultTenantName; } }

        public string MyTenantName { get; private set; }

        public string ApplicationName { get; private set; }

        public string WebRootPath
        {
            get
            {
                // For application Portal and tenant acme this is the common application data
                // folder plus LanvoLix\Data\Http\wwwroot\Portal acme; for the default tenant the
                // last folder is just Portal.
                return Path.Combine(ProgramDataFolder, string.Format("LanvoLix\\Data\\Http\\wwwroot\\{0}{1}", ApplicationName, MyTenantName == _DefaultTenantName ? "" : " " + MyTenantName));
            }
        }

        public string WebConfigPath
        {
            get
            {
                return System.IO.Path.Combine(WebRootPath, _WebConfigFileName);
            }
        }

        public string IISSiteName
        {
            get
            {
                return string.Format("{0}{1}", ApplicationName, MyTenantName == _DefaultTenantName ? "" : " " + MyTenantName);
            }
        }

        public string IISApplicationPoolName
        {
            get
            {
                // With the site name Portal acme, the pool is Portal acme AppPool.
                return string.Format("{0} {1}", IISSiteName, _IISApplicationPoolNameSuffix);
            }
        }

        public string WindowsServiceName
        {
            get
            {
                return string.Format("{0}{1}", ApplicationName, MyTenantName == _DefaultTenantName ? "" : " " + MyTenantName);
            }
        }
        public string DatabaseName
        {
            get
            {
                return string.Format("{0}{1}", ApplicationName, MyTenantName == _DefaultTenantName ? "" : " " + MyTenantName);
            }
        }

        private string ProgramDataFolder
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            }
        }

        public string TenantTCXProgramDataRoot
        {
            get
            {
                string tenantPath = "";

                // Reading Is3CX14OrAbove calls the relay on first use. 3CX 14 and later keep each
                // tenant under a numbered Instance folder, with the default tenant as Instance1;
                // older versions use 3CX followed by the tenant name, such as 3CXacme, or plain
                // 3CX for the default tenant.
                if (Is3CX14OrAbove)
                {
                    tenantPath =
                        Path.Combine(ProgramDataFolder, string.Format("3CX\\Instance{0}\\",
                        MyTenantName == _DefaultTenantName ? 1 : TenantNumber));
                }
                else
                {
                    tenantPath =
                        Path.Combine(ProgramDataFolder, string.Format("3CX{0}\\",
                        MyTenantName == _DefaultTenantName ? "" : MyTenantName));
                }

                return tenantPath;
            }
        }

        public string TenantVoicemailExtensionsPath
        {
            get
            {
                return System.IO.Path.Combine(TenantTCXProgramDataRoot, "Data\\Ivr\\Voicemail\\Extensions");
            }
        }

        public string TenantPromptsPath
        {
            get
            {
                return System.IO.Path.Combine(TenantTCXProgramDataRoot, "Data\\Ivr\\Prompts");
            }
        }

        /// <summary>
        /// Null until first read; after that the version check is not repeated for this instance.
        /// </summary>
        private bool? _Is3CX14OrAbove;

        private bool Is3CX14OrAbove
        {
            get
            {
                if (!_Is3CX14OrAbove.HasValue)
                {
                    var fenriTiaRelayServicesClient = new FenriTiaRelayServicesClient();

                    var _3CXVersion = fenriTiaRelayServicesClient.Get3CXVersion();

                    string[] components = _3CXVersion.Split('.');

                    // Only the first two dot-separated parts are kept and parsed with the
                    // invariant culture, so 15.5.123 becomes 15.5; the version string needs at
                    // least two parts.
                    var versionDouble = Convert.ToDouble(components[0] + "." + components[1], CultureInfo.InvariantCulture);

                    _Is3CX14OrAbove = versionDouble >= 14d;
                }
                return _Is3CX14OrAbove.Value;
            }
        }

        private int? _TenantNumber;

        private int TenantNumber
        {
            get
            {
                // Only reached for non-default tenants on 3CX 14 or later, since the default
                // tenant is fixed at Instance1.
                if (!_TenantNumber.HasValue)
                {
                    var fenriTiaRelayServicesClient = new FenriTiaRelayServicesClient();

                    _TenantNumber = fenriTiaRelayServicesClient.GetTenantNumber();
                }
                return _TenantNumber.Value;
            }
        }
    }
}
