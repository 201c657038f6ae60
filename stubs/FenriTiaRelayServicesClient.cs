// Stand-in for the outside FenriTia relay client: asks the relay over plain HTTP at
// http://{dnsName}:{port}/ for parameters/{NAME} and tenantnumber.
using System;
using System.Configuration;
using System.Net;
using System.Net.Http;
using FenriTia.RelayServices.Data.TCXClones;

namespace FenriTia.RelayServices.Client
{
    public class FenriTiaRelayServicesClient
    {
        private static readonly HttpClient _Http = new HttpClient();

        private readonly Uri _BaseAddress;

        /// <summary>
        /// Reads the relay's address from the appSettings RelayServicesDnsName and RelayServicesPort.
        /// </summary>
        public FenriTiaRelayServicesClient()
            : this(ConfigurationManager.AppSettings["RelayServicesDnsName"], int.Parse(ConfigurationManager.AppSettings["RelayServicesPort"]))
        {
        }

        public FenriTiaRelayServicesClient(string dnsName, int port)
        {
            _BaseAddress = new UriBuilder("http", dnsName, port).Uri;
        }

        /// <summary>
        /// Null when the relay has no such parameter.
        /// </summary>
        public Parameter GetParameterByName(string name)
        {
            var value = Get("parameters/" + name);
            return value == null ? null : new Parameter { Value = value };
        }

        public string Get3CXVersion()
        {
            return GetParameterByName("VERSION").Value;
        }

        public int GetTenantNumber()
        {
            return int.Parse(Get("tenantnumber"));
        }

        private string Get(string path)
        {
            using (var response = _Http.GetAsync(new Uri(_BaseAddress, path)).Result)
            {
                if (response.StatusCode == HttpStatusCode.NotFound) return null;
                response.EnsureSuccessStatusCode();
                return response.Content.ReadAsStringAsync().Result.Trim();
            }
        }
    }
}
