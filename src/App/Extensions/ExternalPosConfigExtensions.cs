/*
 * Turns connection settings into the authentication data object used by the POS client library,
 * copying one field at a time.
 */
using Awesome.Iiko.Pos.Models;
using TestPlugin.App.Models;

namespace TestPlugin.App.Extensions
{
    public static class ExternalPosConfigExtensions
    {
        public static IikoPosAuthenticateData ToAuthData(this IExternalPosConfig posConfig)
        {
            // Values are copied without checks, so a null login, password, port or server passes
            // straight through.
            return new IikoPosAuthenticateData
                   {
                       Login    = posConfig.Login,
                       Password = posConfig.Password,
                       Port     = posConfig.Port,
                       Server   = posConfig.Server
                   };
        }
    }
}
