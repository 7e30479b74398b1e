/*
 * Shape of the local settings: machine id, logging switch and auth token.
 */
using System;

namespace TestPlugin.App.Models
{
    public interface IConfig
    {
        Guid MachineId { get; set; }

        bool EnableAdvancedLogging { get; set; }

        string AuthToken { get; set; }
    }
}
