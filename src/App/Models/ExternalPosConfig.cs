/*
 * Connection settings for the external POS, where Port is nullable and may be left unset.
 */
namespace TestPlugin.App.Models
{
    public class ExternalPosConfig : IExternalPosConfig
    {
        #region Public properties

        public string Login { get; set; }

        public string Password { get; set; }

        public string Server { get; set; }

        public int? Port { get; set; }

        #endregion
    }
}
