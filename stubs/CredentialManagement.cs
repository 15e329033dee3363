// Stand-in for the CredentialManagement package (the Windows credential store). Entries are kept in one
// file, credentials.json, in the folder named by the app setting CredentialStoreFolder, so that what one
// run saves is there on the next. Entries are keyed by Target, without regard to case, as Windows does.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace CredentialManagement
{
    public enum CredentialType
    {
        Generic = 1
    }

    public class Credential : IDisposable
    {
        private static readonly object Sync = new object();

        public string Target { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public CredentialType Type { get; set; } = CredentialType.Generic;

        /// <summary>Writes the entry under Target, replacing one that is there.</summary>
        public bool Save()
        {
            if (string.IsNullOrEmpty(Target)) return false;
            lock (Sync)
            {
                var entries = ReadEntries();
                entries.RemoveAll(e => IsTarget(e));
                entries.Add(new Entry { Target = Target, Username = Username, Password = Password, Type = Type });
                WriteEntries(entries);
                return true;
            }
        }

        /// <summary>Reads the entry stored under Target; false when there is none.</summary>
        public bool Load()
        {
            lock (Sync)
            {
                var entry = ReadEntries().Find(e => IsTarget(e));
                if (entry == null) return false;
                Username = entry.Username;
                Password = entry.Password;
                Type = entry.Type;
                return true;
            }
        }

        public void Dispose()
        {
            Password = null;
        }

        private bool IsTarget(Entry entry)
        {
            return string.Equals(entry.Target, Target, StringComparison.OrdinalIgnoreCase);
        }

        private static string StoreFile
        {
            get
            {
                var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                    ConfigurationManager.AppSettings["CredentialStoreFolder"] ?? string.Empty);
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, "credentials.json");
            }
        }

        private static readonly DataContractJsonSerializer Serializer = new DataContractJsonSerializer(typeof(List<Entry>));

        private static List<Entry> ReadEntries()
        {
            var file = StoreFile;
            if (!File.Exists(file)) return new List<Entry>();
            using (var stream = File.OpenRead(file))
            {
                return stream.Length == 0 ? new List<Entry>() : (List<Entry>)Serializer.ReadObject(stream);
            }
        }

        private static void WriteEntries(List<Entry> entries)
        {
            using (var stream = File.Create(StoreFile))
            {
                Serializer.WriteObject(stream, entries);
            }
        }

        [DataContract]
        private class Entry
        {
            [DataMember] public string Target { get; set; }
            [DataMember] public string Username { get; set; }
            [DataMember] public string Password { get; set; }
            [DataMember] public CredentialType Type { get; set; }
        }
    }
}
