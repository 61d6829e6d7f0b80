/*
 * Gives a static info method that writes a timestamped line only when a ConfigBean stored under
 * "config" in application settings exists and has log set. Nothing is written if the setting is
 * missing or logging is off. The instance method test reads a bundled log resource, appends a line
 * to log\log.txt in isolated storage and reads the first line back.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;

namespace evdevan.lib.common.Util
{
    public class Logger
    {
        public void test()
        {
            StreamResourceInfo myFile = null;
            Uri uri = new Uri("log/log.txt", UriKind.RelativeOrAbsolute);
            myFile = Application.GetResourceStream(uri);
            System.IO.Stream stream = myFile.Stream;
            StreamReader reader = new StreamReader(stream);
            reader.ReadToEnd();
            reader.Close();
            IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication();
            userStore.CreateDirectory("log");
            StreamWriter writer = new StreamWriter(
                new IsolatedStorageFileStream("log\\log.txt", FileMode.Append, userStore));
            writer.WriteLine("哈哈");
            writer.Close();
            StreamReader reader2 = new StreamReader(
                new IsolatedStorageFileStream("log\\log.txt",FileMode.Open, userStore));
            reader2.ReadLine();
            reader2.Close();
        }


        public static void info(string log)
        {
            // TryGetValue leaves config null when the key is absent, which the next check treats
            // as logging off.
            ConfigBean config = null;
            IsolatedStorageSettings.ApplicationSettings.TryGetValue("config",out config);
            if (config == null)
            {
                return;
            }
            if (!config.log)
            {
                return;
            }
            // The time and message as one line on the error stream, the phone's debug output.
            string Ntime = DateTime.Now.ToString();       
            Console.Error.WriteLine(Ntime + " " + log);
        }
    }
}
