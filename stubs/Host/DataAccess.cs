// Stands in for the United DM host program's data access: serves the databases of a data folder (MDB: each subfolder,
// SQLite: each <name>.db file) and tells when one is added or removed.
using System;
using System.IO;
using System.Linq;
using System.Windows;
using United.DM.Framework.Contract;

namespace United.DM.Host
{
    public class DataAccess : IDataAccessManager, INewDataAccess
    {
        private readonly string folder;
        private readonly FileSystemWatcher watcher;

        public DataAccess(string folder, DatabaseInterface type)
        {
            this.folder = Path.GetFullPath(folder);
            this.type = type;
            this.watcher = type == DatabaseInterface.MDB
                ? new FileSystemWatcher(this.folder) { NotifyFilter = NotifyFilters.DirectoryName }
                : new FileSystemWatcher(this.folder, "*.db") { NotifyFilter = NotifyFilters.FileName };
            this.watcher.Created += (sender, e) => this.RaiseListChanged(e.Name, ActionString.Add);
            this.watcher.Deleted += (sender, e) => this.RaiseListChanged(e.Name, ActionString.Remove);
            this.watcher.EnableRaisingEvents = true;
        }

        public event NotifyDatabaseAvaiableState OnNotifyDatabaseAvaiableState;

        public event NotifyDatabaseListChanged OnNotifyDatabaseListChanged;

        public DatabaseInterface type { get; }

        public INewDataAccess GetDataAccess()
        {
            return this;
        }

        public string GetDataDirOfDatabase()
        {
            return this.folder;
        }

        public DBInfo GetDBInfo()
        {
            var names = this.type == DatabaseInterface.MDB
                ? Directory.GetDirectories(this.folder).Select(Path.GetFileName)
                : Directory.GetFiles(this.folder, "*.db").Select(Path.GetFileNameWithoutExtension);
            return new DBInfo { RealtimeDatabaseTimeInfoList = names.Select(name => new RealtimeDatabaseTimeInfo { DatabaseName = name }).ToList() };
        }

        public void RaiseAvaiableState(bool isAvaiable)
        {
            this.OnNotifyDatabaseAvaiableState?.Invoke(isAvaiable);
        }

        private void RaiseListChanged(string name, ActionString act)
        {
            var databaseName = this.type == DatabaseInterface.MDB ? name : Path.GetFileNameWithoutExtension(name);
            Application.Current.Dispatcher.BeginInvoke(new Action(() => this.OnNotifyDatabaseListChanged?.Invoke(databaseName, DatabaseType.Realtime, act)));
        }
    }
}
