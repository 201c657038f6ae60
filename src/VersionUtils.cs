/*
 * Reads the 3CX version through the relay services client as a major.minor string and compares it
 * with an expected value; errors are logged under the VersionUtils tag and rethrown.
 */
using System;
using System.Linq;
using FenriTia.Logging;
using FenriTia.RelayServices.Client;
using FenriTia.RelayServices.Data.ClassFiles;
using tcx = FenriTia.RelayServices.Data.TCXClones;

namespace LanvoLix.AdvancedUtils
{
    public class VersionUtils
    {
        public static bool Validate3CXVersion(string pbxVersion)
        {
            bool returnValue = false;
            try
            {
                // An empty name with port -1 selects the client's parameterless constructor, so
                // this check always uses the default relay endpoint.
                var version = Get3CXVersion("", -1);
                // Exact string comparison: the caller must pass major.minor, such as 16.0, because
                // a full version like 16.0.123 never matches.
                returnValue = pbxVersion == version;
            }
            catch (Exception ex)
            {
                FenriTiaLogger.WriteError(ex, "VersionUtils", "");
                throw ex;
            }
            return returnValue;
        }

        public static string Get3CXVersion(
            string relayServicesDnsName = "",
            int relayServicesPort = -1)
        {
            var version = string.Empty;
            try
            {
                FenriTiaRelayServicesClient tRSClient;
                if (string.IsNullOrEmpty(relayServicesDnsName))
                {
                    tRSClient = new FenriTiaRelayServicesClient();
                }
                else
                {
                    tRSClient = new FenriTiaRelayServicesClient(relayServicesDnsName, relayServicesPort);
                }
                var param = tRSClient.GetParameterByName("VERSION");
                if (param == null || param.Value == null) throw new Exception("Unable to read version from relay in 3CX");
                // VERSION is read a second time here, after the null check on the first read; only
                // its first two dot-separated parts are kept, so 16.0.123 yields 16.0.
                string[] components = tRSClient.GetParameterByName(
                    "VERSION").Value.Split('.');

                version = components[0] + "." + components[1];
            }
            catch (Exception ex)
            {
                FenriTiaLogger.WriteError(ex, "VersionUtils", "");
                throw ex;
            }
            return version;
        }
    }
}
