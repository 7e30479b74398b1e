/*
 * Login, password, server and optional port needed to authenticate with the external POS.
 */
namespace TestPlugin.App.Models
{
    public interface IExternalPosConfig
    {
        #region Properties

        string Login { get; set; }

        string Password { get; set; }

        string Server { get; set; }

        int? Port { get; set; }

        #endregion
    }
}
