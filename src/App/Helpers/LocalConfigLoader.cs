using System.IO;
using System;
using Resto.Front.Api;
using TestPlugin.App.Extensions;
using TestPlugin.App.Models;

namespace TestPlugin.App.Helpers
{
    public static class LocalConfigLoader
    {
        public const string ConfigFileName = "config.xml";

        /// <summary>
        /// On the first run, writes defaults with a new MachineId and a 32-hex-digit token. Later
        /// runs return the file's values, so both stay stable across restarts.
        /// </summary>
        public static Config Load(IPluginIntegrationService service)
        {
            //Получаем путь для сохранения настроек.
            var configPath = Path.Combine(service.GetConfigsDirectoryPath(), ConfigFileName);

            // An existing but unreadable file throws here. It is not replaced with defaults.
            if (File.Exists(configPath))
            {
                //Читаем данные из файла конфигурации.
                var xml = File.ReadAllText(configPath);

                //Десериализуем модель настроек.
                return xml.GetObjectFromXML<Config>();
            }

            //Если файла не существует, создаем настройки по умолчанию.
            var config = new Config()
                         {
                             EnableAdvancedLogging = true,
                             MachineId             = Guid.NewGuid(),
                             AuthToken             = Guid.NewGuid().ToString("N")
                         };

            //Создаем файл конфигурации.
            File.WriteAllText(configPath, config.ToXML());
            return config;
        }
    }
}
