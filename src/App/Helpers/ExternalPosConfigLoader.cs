/*
 * Returns a new connection-settings object filled with values fixed in code. Nothing is read from
 * disk, and each call returns a separate instance.
 */
using TestPlugin.App.Models;

namespace TestPlugin.App.Helpers
{
    public static class ExternalPosConfigLoader
    {
        public static ExternalPosConfig Load()
        {
            return new ExternalPosConfig
                   {
                       Login    = "100100",
                       Password = "<password>",
                       Port     = 7001,
                       Server   = "127.0.0.1"
                   };
        }
    }
}
