/*
 * Read-only contract for the tenant-specific names and paths that ApplicationMultiTenantHelper
 * computes, so callers can use them through an interface rather than the concrete class.
 */
namespace LanvoLix.AdvancedUtils
{
    public interface IApplicationMultiTenantHelper
    {
        bool IsMultitenantInstallation { get; }

        string MyTenantName { get; }

        string ApplicationName { get; }

        string WebRootPath { get; }

        string WebConfigPath { get; }

        string IISSiteName { get; }

        string IISApplicationPoolName { get; }

        string WindowsServiceName { get; }

        string DatabaseName { get; }

        string TenantTCXProgramDataRoot { get; }

        string TenantVoicemailExtensionsPath { get; }

        string TenantPromptsPath { get; }
    }
}
