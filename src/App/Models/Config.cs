/*
 * Local plugin settings, with public read-write properties so that XmlSerializer can fill them.
 */
using System;

namespace TestPlugin.App.Models
{
    public class Config : IConfig
    {
        public bool EnableAdvancedLogging { get; set; }

        public Guid MachineId { get; set; }

        public string AuthToken { get; set; }
    }
}
