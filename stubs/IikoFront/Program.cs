// Заглушка iikoFront: консольная программа, которая запускает плагин и выполняет команды кассира со входа.
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace IikoFront
{
    public static class Program
    {
        /// <summary>
        /// IikoFront.exe [--data ФАЙЛ] [--dir ПАПКА] [--plugin СБОРКА]
        /// </summary>
        public static void Main(string[] args)
        {
            string Option(string name, string defaultValue)
            {
                var index = Array.IndexOf(args, name);
                return index >= 0 && index + 1 < args.Length ? args[index + 1] : defaultValue;
            }

            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var input = new StreamReader(Console.OpenStandardInput(), Encoding.UTF8);
            Console.OutputEncoding = new UTF8Encoding(false);

            var front = new Front(
                Restaurant.Load(Option("--data", Path.Combine(baseDirectory, "restaurant.json"))),
                Option("--dir", Directory.GetCurrentDirectory()),
                input,
                Console.Out);

            front.Start(Assembly.LoadFrom(Option("--plugin", Path.Combine(baseDirectory, "TestPlugin.dll"))));

            string line;

            while ((line = input.ReadLine()) != null && line.Trim() != "quit")
            {
                front.Execute(line);
            }

            front.Stop();
        }
    }
}
