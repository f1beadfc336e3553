/*
 * A workspace for exporting one database from the data layer into a folder the user picks. The
 * constructor loads the localized resources, gets the data access object from IoC, subscribes to
 * its availability and list-change events, and picks the output extension from the backend type.
 * Those events rebuild the list of names from the realtime database info, and an availability
 * refresh also selects the first name. On export, the user picks a folder and confirms any
 * overwrite. An MDB database folder is copied to a temporary sibling folder and zipped, while a
 * SQLite database file is copied directly.
 */
using Caliburn.Micro;
using log4net;
using log4net.Config;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;
using United.DM.Framework.Contract;
using United.DM.SDM.Addin.DatabaseExplorer;
using United.DM.Framework.Part;
using System.ComponentModel.Composition;

namespace United.DM.Addin.DBExport
{
    /// <summary>
    /// MEF exports this class under the IWorkspace contract so the host can discover it.
    /// </summary>
    [Export(typeof(IWorkspace))]
    public class DBExportViewModel : WorkspaceBase, ICulturable,ICultureProvider
    {

        private readonly ILog log = LogManager.GetLogger("DBExportViewModel");
        /// <summary>
        /// Obtained once in the constructor and may be null, so each use first checks it or runs
        /// only after such a check.
        /// </summary>
        private INewDataAccess dataAccess;
        public DBExportView dbExportView;
        private List<string> databaseNameList;
        private string databaseName;
        /// <summary>
        /// Set once in the constructor: "umdb" for MDB backends and "db" for SQLite.
        /// </summary>
        private string dbExtension;

        public DBExportViewModel()
        {
            // Runs first so that culture and resourcesList exist before OnViewLoaded and the
            // export use them.
            InitResources();
            var dataAccessManager = IoC.Get<IDataAccessManager>();
            this.dataAccess = dataAccessManager.GetDataAccess();
            if (dataAccess != null)
            {                
                // Availability changes refresh the name list, and list changes rebuild it without
                // touching the current selection.
                this.dataAccess.OnNotifyDatabaseAvaiableState += dataAccess_OnNotifyDatabaseAvaiableState;
                this.dataAccess.OnNotifyDatabaseListChanged += UpdateDatabaseList;
                if (dataAccess.type == DatabaseInterface.MDB)
                {
                    dbExtension="umdb";
                }
                else if (dataAccess.type == DatabaseInterface.SQLite)
                {
                    dbExtension="db";                
                }              
            }
            else
            {
                log.Error("DAL not Ready.");
            }
            log.ErrorFormat("DBExoprt Init sucess__________");
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            // Stores the loaded view and registers both resource dictionaries on it, so the view's
            // resource lookups resolve; nothing is registered if InitResources failed before
            // creating the list.
            if (view is DBExportView exportView)
            {
                this.dbExportView = exportView;
                if (this.resourcesList != null)
                {
                    this.culture.AddViewResource(dbExportView, this.resourcesList.ToArray());
                }
            }
        }

        public List<string> DatabaseNameList
        {
            get
            {
                return databaseNameList;
            }
            set
            {
                // Comparison is by reference, and each refresh assigns a new list from ToList, so
                // every refresh raises a change notification.
                if (databaseNameList != value)
                {
                    databaseNameList = value;
                    this.NotifyOfPropertyChange(() => this.DatabaseNameList);
                }
            }
        }

        public string DatabaseName
        {
            get { return databaseName; }
            set
            {               
                if (this.databaseName != value)
                {
                    this.databaseName = value;
                    this.NotifyOfPropertyChange(() => this.DatabaseName);
                }
            }
        }
        
        /// <summary>
        /// The event's name, type and action arguments are ignored, and the whole list is rebuilt
        /// from GetDBInfo.
        /// </summary>
        void UpdateDatabaseList(string dbName, DatabaseType type, ActionString act)
        {
            if (dataAccess != null && dataAccess.GetDBInfo() != null)
            {
                DatabaseNameList
                    = dataAccess.GetDBInfo().RealtimeDatabaseTimeInfoList.Select(v => v.DatabaseName).ToList();
            }
        }

        /// <summary>
        /// Besides rebuilding the list, this selects its first entry: for the names Plant1 and
        /// Plant2, DatabaseName becomes Plant1. An empty list leaves the previous DatabaseName
        /// unchanged.
        /// </summary>
        public void FreshDatabaseNameList()
        {                      
            if (dataAccess != null && dataAccess.GetDBInfo() != null)
            {
                DatabaseNameList
                    = dataAccess.GetDBInfo().RealtimeDatabaseTimeInfoList.Select(v => v.DatabaseName).ToList();
                if (this.databaseNameList != null && this.databaseNameList.Count > 0)
                {
                    DatabaseName = this.databaseNameList.ElementAt(0);
                }
            }
        }

        /// <summary>
        /// When the database becomes unavailable, the list-change handler is detached, so later
        /// list changes no longer update DatabaseNameList through it.
        /// </summary>
        void dataAccess_OnNotifyDatabaseAvaiableState(bool isAvaiable)
        {
            if (isAvaiable)
            {
                FreshDatabaseNameList();
            }
            else
            {
                dataAccess.OnNotifyDatabaseListChanged-= UpdateDatabaseList;
            }
        }

        /// <summary>
        /// Bound to the export button, and it works only when the backend reports a data directory;
        /// otherwise the click does nothing.
        /// </summary>
        public void ExportMessageButtonClick()
        {
            string dataPath = null;
            if (dataAccess != null)
            {
                dataPath = dataAccess.GetDataDirOfDatabase();
            }
            if (dataPath != null)
            {                
                FolderBrowserDialog dialog = new FolderBrowserDialog();               
                if (dialog.ShowDialog() == DialogResult.OK)
                {                    
                    try
                    {                        
                        string exportPath = dialog.SelectedPath;
                        // The output name combines the selected database and the backend
                        // extension: Plant1 on an MDB backend gives Plant1.umdb.
                        string outputFileName = string.Format("{0}.{1}", this.DatabaseName, dbExtension);
                        string outputFilePath = Path.Combine(exportPath, outputFileName);
                        // An existing file is deleted only if the user answers Yes; answering No
                        // ends the export with nothing written.
                        if (File.Exists(outputFilePath))
                        {
                            string info = "";                           
                            // The prompt text is chosen by comparing the culture name, so any
                            // culture other than zh-CN or en-US shows empty text.
                            if (culture.CurrentCulture == "zh-CN")
                            {
                                info = string.Format("已经包含名字为{0}的文件，是否删除后新创建", outputFileName);
                            }
                            else if (culture.CurrentCulture == "en-US")
                            {
                                info = string.Format("There is File with Name {0}. Will You Delte the Old File and Create New File?", outputFileName);
                            }                          
                            // The dialog title comes from the DBERK_Warn resource.
                            string warn = string.Format(CultureInfo.CurrentCulture,this.culture.TryFindResource(this,"DBERK_Warn"));
                            var result = System.Windows.MessageBox.Show(info, warn, System.Windows.MessageBoxButton.YesNo);
                            if (result == MessageBoxResult.Yes)
                            {
                                File.Delete(outputFilePath);
                            }
                            else
                            {
                              return;
                            }
                        }

                        if (dataAccess.type == DatabaseInterface.MDB)
                        {
                            // An MDB database is a folder named after the database under the data
                            // directory. Its top-level files, without subfolders, are copied into
                            // a sibling folder with the suffix Copy, such as Plant1Copy. Any
                            // leftover copy folder is deleted first.
                            string databaseFolder = Path.Combine(dataPath, DatabaseName);

                            DirectoryInfo databaseDirectory = new DirectoryInfo(databaseFolder);

                            FileInfo[] databaseFiles = databaseDirectory.GetFiles();

                            string copyFolder = databaseFolder + "Copy";

                            if (Directory.Exists(copyFolder))
                            {
                                Directory.Delete(copyFolder, true);
                            }

                            Directory.CreateDirectory(copyFolder);

                            for (int i = 0; i < databaseFiles.Length; i++)
                            {
                                File.Copy(databaseFiles[i].FullName, Path.Combine(copyFolder, databaseFiles[i].Name),true);
                            }
                            
                            DirectoryInfo copyDirectory = new DirectoryInfo(copyFolder);

                            FileInfo[] copiedFiles = copyDirectory.GetFiles();

                            // The copied files are zipped into exportPath under the output name.
                            // The temporary folder is removed only after the success message. If
                            // an exception occurs first, the folder stays until the next export
                            // deletes it before copying.
                            ZipCompress.Compress(copiedFiles, null, copyFolder, exportPath, outputFileName);
                            System.Windows.MessageBox.Show(string.Format(CultureInfo.CurrentCulture, this.culture.TryFindResource(this, "DBERK_ExportFinish")));
                            Directory.Delete(copyFolder, true);
                        }
                        else if (dataAccess.type == DatabaseInterface.SQLite)
                        {
                            // A SQLite database is the single file DatabaseName.db in the data
                            // directory, copied over the output path with overwrite enabled.
                            string source = Path.Combine(dataAccess.GetDataDirOfDatabase(), string.Format("{0}.db", DatabaseName));
                            File.Copy(source,outputFilePath, true);
                            System.Windows.MessageBox.Show(string.Format(CultureInfo.CurrentCulture, this.culture.TryFindResource(this, "DBERK_ExportFinish")));
                        }
                    }
                    catch (Exception e)
                    {
                        log.ErrorFormat("{0}\r\n{1}", e.Message, e.StackTrace);
                        System.Windows.MessageBox.Show(string.Format(CultureInfo.CurrentCulture, this.culture.TryFindResource(this, "DBERK_ExportExportFinish")));
                    }                    
                }                
            }                                               
        }

        /// <summary>
        /// The workspace title is read from the DBERK_Name resource in the current culture, and a
        /// failed lookup is logged and yields an empty string.
        /// </summary>
        public override string Name
        {
            get
            {
                string name = string.Empty;
                try
                {
                    name = string.Format(CultureInfo.CurrentCulture, this.culture.TryFindResource(this, "DBERK_Name"));
                }
                catch
                {
                    log.ErrorFormat("find Name fail");
                }
                return name;
            } 
        }

        public override string Icon
        {
            get
            {
                // A WPF pack-style component path to the icon image inside this assembly.
                return "United.DM.Addin.DBExport;component/Resources/Images/DBExport.png";
            }
        }

        public override bool IsReplayEnable
        {
            get
            {
                // Replay is turned off for this workspace.
                return false;
            }
        }

        private bool _IsOnShow;
        public override bool IsOnShow
        {
            get
            {
                return this._IsOnShow;
            }
            set
            {
                this._IsOnShow = value;
            }
        }

        /// <summary>
        /// A fixed key that does not change when the culture changes, unlike Name.
        /// </summary>
        public override string KeyName { get { return "数据导出"; } }
        /// <summary>
        /// Gets the language service, lists the Chinese and English resource dictionaries, and
        /// registers this view model with the service. Any exception is swallowed, which can leave
        /// culture or resourcesList null.
        /// </summary>
        private void InitResources()
        {
            try
            {
                this.culture = IoC.Get<ILanguage>();

                this.resourcesList = new List<string>
                {
                    "United.DM.Addin.DBExport;component/Resources/DBExport.zh-CN.xaml",
                    "United.DM.Addin.DBExport;component/Resources/DBExport.en-US.xaml"
                };
                if (culture != null)
                {
                    this.culture.AddViewModelResource(this);
                }
            }
            catch
            {
            }
        }
        private ILanguage _culture;
        public ILanguage culture
        {
            get { return this._culture; }
            set { this._culture = value; }
        }
        private List<string> _resourcesList;
        public List<string> resourcesList
        {
            get
            {
                return this._resourcesList;
            }
            set
            {
                this._resourcesList = value;
            }
        }
        
        /// <summary>
        /// On a culture change, only Name is re-notified, so bound headers read the title again
        /// from the newly active resources.
        /// </summary>
        public void culture_CultureChanged(string info)
        {
            try
            {
                this.NotifyOfPropertyChange(() => this.Name);
            }
            catch (Exception ex)
            {
                this.log.ErrorFormat("CultureChanged Exception: {0}\n{1}", ex.Message, ex.StackTrace);
            }
        }
        private ResourceDictionary resources;
        public ResourceDictionary Resources { get => resources; set => resources = value; }
        public string KeyHeader
        {
            get
            {
                // The prefix shared by this workspace's resource keys, such as DBERK_Name and
                // DBERK_Warn.
                return "DBERK";
            }
        }

        /// <summary>
        /// Returns this instance, which provides both the provider and the culturable side.
        /// </summary>
        public ICulturable Culturable
        {
            get
            {
                return this;
            }
        }
    }
}
