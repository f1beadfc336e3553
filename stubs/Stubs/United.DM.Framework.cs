// Stand-in for the United DM host's framework (United.DM.Framework.Contract and .Part): the contracts between the host and its add-ins.
using Caliburn.Micro;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using United.DM.Framework.Contract;

namespace United.DM.Framework.Contract
{
    public enum DatabaseInterface
    {
        MDB,
        SQLite
    }

    public enum DatabaseType
    {
        Realtime
    }

    public enum ActionString
    {
        Add,
        Remove
    }

    public delegate void NotifyDatabaseAvaiableState(bool isAvaiable);

    public delegate void NotifyDatabaseListChanged(string dbName, DatabaseType type, ActionString act);

    public interface IWorkspace : INotifyPropertyChanged
    {
        string Name { get; }

        string Icon { get; }

        bool IsOnShow { get; set; }

        void AttachView(object view);
    }

    public interface ICulturable
    {
        List<string> resourcesList { get; }

        ResourceDictionary Resources { get; set; }

        void culture_CultureChanged(string info);
    }

    public interface ICultureProvider
    {
    }

    public interface ILanguage
    {
        string CurrentCulture { get; }

        string TryFindResource(ICulturable owner, string key);

        void AddViewModelResource(ICulturable owner);

        void AddViewResource(FrameworkElement view, string[] resources);
    }

    public interface IDataAccessManager
    {
        INewDataAccess GetDataAccess();
    }

    public interface INewDataAccess
    {
        event NotifyDatabaseAvaiableState OnNotifyDatabaseAvaiableState;

        event NotifyDatabaseListChanged OnNotifyDatabaseListChanged;

        DatabaseInterface type { get; }

        DBInfo GetDBInfo();

        string GetDataDirOfDatabase();
    }

    public class DBInfo
    {
        public List<RealtimeDatabaseTimeInfo> RealtimeDatabaseTimeInfoList { get; set; }
    }

    public class RealtimeDatabaseTimeInfo
    {
        public string DatabaseName { get; set; }
    }
}

namespace United.DM.Framework.Part
{
    public abstract class WorkspaceBase : Screen, IWorkspace
    {
        public abstract string Name { get; }

        public abstract string Icon { get; }

        public abstract bool IsReplayEnable { get; }

        public abstract bool IsOnShow { get; set; }

        public abstract string KeyName { get; }
    }
}
