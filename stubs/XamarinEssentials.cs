// Stand-in for Xamarin.Essentials' SecureStorage and MainThread, which throw off the device.
// SecureStorage keeps its entries in one JSON file under LocalApplicationData; MainThread runs
// the action at once.
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        private static string FileName => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "securestorage.json");

        public static Task<string> GetAsync(string key)
        {
            return Task.FromResult(Read().TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            var entries = Read();
            entries[key] = value;
            File.WriteAllText(FileName, JsonConvert.SerializeObject(entries));
            return Task.CompletedTask;
        }

        private static Dictionary<string, string> Read()
        {
            return File.Exists(FileName) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FileName)) : new Dictionary<string, string>();
        }
    }

    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action)
        {
            action();
        }
    }
}
