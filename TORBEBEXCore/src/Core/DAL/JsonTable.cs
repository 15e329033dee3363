using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ServiceStack.Text;
using TORBEBEX.Core.BOL.Entities;

namespace TORBEBEX.Core.DAL
{
    /// <summary>
    /// One table kept in one JSON file: its rows and the last id given out, so that the id of a
    /// deleted row is not given to a new one.
    /// </summary>
    internal class JsonTable<T> where T : class, IEntity
    {
        private readonly string _fileName;

        public JsonTable(string name)
        {
            _fileName = name + ".json";
        }

        public List<T> Read(Func<T, bool> predicate = null)
        {
            lock (DataAccess.Sync)
            {
                var rows = Load().Rows;
                return predicate == null ? rows : rows.Where(predicate).ToList();
            }
        }

        public T ReadById(long id)
        {
            return Read(r => r.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Stores the row under a new id, which is set on the row and returned.
        /// </summary>
        public long Create(T row)
        {
            lock (DataAccess.Sync)
            {
                var file = Load();
                row.Id = Math.Max(file.LastId, file.Rows.Select(r => r.Id).DefaultIfEmpty().Max()) + 1;
                file.LastId = row.Id;
                file.Rows.Add(row);
                Save(file);
                return row.Id;
            }
        }

        /// <summary>
        /// Replaces the row of the same id; false when there is none.
        /// </summary>
        public bool Update(T row)
        {
            lock (DataAccess.Sync)
            {
                var file = Load();
                var index = file.Rows.FindIndex(r => r.Id == row.Id);
                if (index < 0) return false;
                file.Rows[index] = row;
                Save(file);
                return true;
            }
        }

        /// <summary>
        /// Removes the rows that match; returns how many went.
        /// </summary>
        public int Delete(Func<T, bool> predicate)
        {
            lock (DataAccess.Sync)
            {
                var file = Load();
                var count = file.Rows.RemoveAll(r => predicate(r));
                if (count > 0) Save(file);
                return count;
            }
        }

        private string FilePath
        {
            get
            {
                var folder = DataAccess.DataFolder;
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, _fileName);
            }
        }

        private TableFile Load()
        {
            var path = FilePath;
            var file = File.Exists(path) ? JsonSerializer.DeserializeFromString<TableFile>(File.ReadAllText(path)) : null;
            file = file ?? new TableFile();
            file.Rows = file.Rows ?? new List<T>();
            return file;
        }

        private void Save(TableFile file)
        {
            File.WriteAllText(FilePath, JsonSerializer.SerializeToString(file));
        }

        internal class TableFile
        {
            public long LastId { get; set; }
            public List<T> Rows { get; set; }
        }
    }
}
