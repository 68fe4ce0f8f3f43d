/*
 * Drives the main window: it holds the tree of source .his files, the configuration file, the
 * source and target paths and the output type, and converts the checked files on request. The path
 * and filename properties read and write the application settings and save them on every change,
 * and a stored folder that no longer exists is cleared when read. Choosing a source folder
 * rebuilds the tree with every node checked. A conversion collects the checked File nodes
 * depth-first, and after a partial failure unchecks the converted files so only the failed ones
 * stay selected.
 */
using RENDANOR.LTT.Config;
using RENDANOR.LTT.HistoryConverter.Converter;
using RENDANOR.LTT.HistoryConverter.Model;
using RENDANOR.LTT.HistoryConverter.Properties;
using RENDANOR.LTT.HistoryConverter.Views;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace RENDANOR.LTT.HistoryConverter.ViewModels
{
   public class MainViewModel : ViewModelBase
   {
      private Logger _appLog = NLog.LogManager.GetLogger("ltt.histconv");

      public EventHandler OnRequestClose;

      public RelayCommand OpenConfigurationFileDialogCommand { get; private set; }
      public RelayCommand OpenSourceFolderDialogCommand { get; private set; }
      public RelayCommand OpenTargetFolderDialogCommand { get; private set; }
      public RelayCommand OpenTargetFolderCommand { get; private set; }
      public RelayCommand OpenConfigFolderCommand { get; private set; }
      public RelayCommand OpenSourceFolderCommand { get; private set; }
      public RelayCommand ConvertFilesCommand { get; private set; }

      public int Progress { get; set; }

      public String ConfigurationFile
      {
         get
         {
            return Settings.Default.LastSelectedConfigurationFile;
         }
         set
         {
            Settings.Default.LastSelectedConfigurationFile = value;
            Settings.Default.Save();

            OnPropertyChanged("ConfigurationFile");
         }
      }

      public String SourcePath
      {
         get
         {
            // Example: a saved path whose folder was deleted since the last run is reset to the
            // empty string and saved, so every later read returns empty.
            if (!String.IsNullOrWhiteSpace(Settings.Default.LastSelectedSourcePath))
            {
               if (System.IO.Directory.Exists(Settings.Default.LastSelectedSourcePath))
               {
                  return Settings.Default.LastSelectedSourcePath;
               }

               Settings.Default.LastSelectedSourcePath = String.Empty;
               Settings.Default.Save();
            }
            return Settings.Default.LastSelectedSourcePath;
         }
         set
         {
            Settings.Default.LastSelectedSourcePath = value;
            Settings.Default.Save();

            OnPropertyChanged("SourcePath");
         }
      }

      public String TargetPath
      {
         get
         {
            if (!String.IsNullOrWhiteSpace(Settings.Default.LastSelectedTargetPath))
            {
               if (System.IO.Directory.Exists(Settings.Default.LastSelectedTargetPath))
               {
                  return Settings.Default.LastSelectedTargetPath;
               }

               Settings.Default.LastSelectedTargetPath = String.Empty;
               Settings.Default.Save();
            }
            return Settings.Default.LastSelectedTargetPath;
         }
         set
         {
            Settings.Default.LastSelectedTargetPath = value;
            Settings.Default.Save();

            OnPropertyChanged("TargetPath");
         }
      }

      public String Filename
      {
         get
         {
            return Settings.Default.Filename;
         }
         set
         {
            Settings.Default.Filename = value;
            Settings.Default.Save();

            OnPropertyChanged("Filename");
         }
      }

      public Boolean AccessFile { get { return _accessFile; } set { _accessFile = value; OnPropertyChanged("AccessFile"); } }
      public Boolean ExcelFile { get { return _excelFile; } set { _excelFile = value; OnPropertyChanged("ExcelFile"); } }

      public String[] Directory { get; set; }

      public ObservableCollection<Folder> FolderList { get; private set; }

      /// <summary>
      /// Excel is the default output; AccessFile and ExcelFile are stored independently and do not
      /// clear each other.
      /// </summary>
      private Boolean _accessFile  { get; set; } = false;
      private Boolean _excelFile { get; set; } = true;

      public MainViewModel(
         MainWindow main)
      {
         OpenConfigurationFileDialogCommand = new RelayCommand(OpenConfigurationFileDialog);
         OpenSourceFolderDialogCommand = new RelayCommand(OpenSourceFolderDialog);
         OpenTargetFolderDialogCommand = new RelayCommand(OpenTargetFolderDialog);
         ConvertFilesCommand = new RelayCommand(ConvertFiles);
         OpenTargetFolderCommand = new RelayCommand(OpenTargetFolder);
         OpenConfigFolderCommand = new RelayCommand(OpenConfigFolder);
         OpenSourceFolderCommand = new RelayCommand(OpenSourceFolder);
         FolderList = new ObservableCollection<Folder>();

         // Assigned on every start, so the saved filename is replaced with this default each time.
         Filename = "Converted_History_File";
         // The tree is built only when the saved source folder still exists; otherwise it stays
         // empty until a folder is chosen.
         if (!String.IsNullOrEmpty(SourcePath) && System.IO.Directory.Exists(SourcePath))
         {
            Directory = new String[] { SourcePath };
            CreateDirectory(Directory, FolderList);
            RegisterFolders(FolderList[0].Subfolder);
         }

         // Runs after the tree is built and may switch the configuration setting to the default
         // marker.
         CreateDefaultConfig();

      }

      private void OpenConfigurationFileDialog()
      {
         OpenFileDialog filebrowser = new OpenFileDialog();
         filebrowser.Filter = "xml files (*.xml)|*.xml";
         String configPath = ConfigurationFile;
         // A path to an .xml file is reduced to its folder; any other value, such as the default
         // marker, is used as is and applied only if such a folder exists.
         if (ConfigurationFile.EndsWith("xml"))
         {
            configPath = Path.GetDirectoryName(ConfigurationFile);
         }
         if (System.IO.Directory.Exists(configPath))
         {
            filebrowser.InitialDirectory = configPath;
         }
         var retVal = filebrowser.ShowDialog();

         // Only a confirmed choice replaces the saved configuration file.
         if (retVal == System.Windows.Forms.DialogResult.OK)
         {
            ConfigurationFile = filebrowser.FileName;
            OnPropertyChanged("ConfigurationFile");
            _appLog.Debug("Changed configuration file to " + filebrowser.FileName);
         }
      }

      private void OpenSourceFolderDialog()
      {
         FolderBrowserDialog folderBrowser = new FolderBrowserDialog();

         folderBrowser.SelectedPath = SourcePath;

         var retVal = folderBrowser.ShowDialog();
         // Cancel leaves the tree and the saved source path unchanged.
         if (retVal == System.Windows.Forms.DialogResult.Cancel)
            return;

         if (!string.IsNullOrEmpty(folderBrowser.SelectedPath))
         {
            if (FolderList.Count > 0)
            {
               // The old tree is dropped before rebuilding, so FolderList holds only the new root.
               FolderList.Clear();
            }
            Directory = new string[] { folderBrowser.SelectedPath };
            CreateDirectory(Directory, FolderList);
            // The setting is saved after the tree is built, so an exception while scanning leaves
            // the previous source path stored.
            SourcePath = folderBrowser.SelectedPath;
            OnPropertyChanged("Folder");
            OnPropertyChanged("SourcePath");
            _appLog.Debug("changed source directory to " + SourcePath);
         }
      }

      private void OpenTargetFolderDialog()
      {
         FolderBrowserDialog filebrowser = new FolderBrowserDialog();

         filebrowser.SelectedPath = TargetPath;
         // The dialog result is not checked; after a cancel SelectedPath still holds the preset
         // TargetPath, so the same value is stored again.
         filebrowser.ShowDialog();

         if (!string.IsNullOrEmpty(filebrowser.SelectedPath))
         {           
            TargetPath = filebrowser.SelectedPath;
            OnPropertyChanged("TargetPath");
            _appLog.Debug("Changed target path to " + TargetPath);
         }
      }

      private void OpenTargetFolder()
      {
         if (AccessFile)
         {
            // History data is saved in the source folder in this case
            OpenSourceFolder();
            return;
         }
         // Process.Start on a folder path opens it in the shell; a missing folder does nothing.
         if (System.IO.Directory.Exists(TargetPath))
         {
            Process.Start(TargetPath);
         }
      }

      private void OpenSourceFolder()
      {
         if (System.IO.Directory.Exists(SourcePath))
         {
            Process.Start(SourcePath);
         }
      }

      private void OpenConfigFolder()
      {
         // The default marker stands for ltt_history_config.xml in the working directory; the file
         // itself, not its folder, is opened with its associated program.
         if (ConfigurationFile == "default")
         {
            Process.Start(Environment.CurrentDirectory + "\\ltt_history_config.xml");
            return;      
         }
         
         if (System.IO.File.Exists(ConfigurationFile))
         {
            Process.Start(ConfigurationFile);
         }         
      }

      /// <summary>
      /// Builds one node per path into the given collection and recurses into subdirectories, so
      /// the first call on FolderList creates the full tree below the chosen folder. Existing
      /// handlers are detached first and attached again at the end, so colour updates also reach
      /// the new nodes.
      /// </summary>
      private void CreateDirectory(String[] directory, ObservableCollection<Folder> Folder)
      {
         if (FolderList.Count > 0)
         {
            CleanupFolders(FolderList[0].Subfolder);
         }

         foreach (string p in directory)
         {
            Folder newFolder = new Folder();
            newFolder.Path = p;

            if (!Folder.Contains(newFolder))
            {
               Folder.Add(newFolder);
               foreach (Folder folder in Folder)
               {
                  if (folder is Model.File)
                  {
                     continue;
                  }

                  String[] dir;
                  try
                  {
                     // A folder that can't be listed is skipped and keeps no child folders.
                     dir = System.IO.Directory.GetDirectories(folder.Path);
                  }
                  catch (UnauthorizedAccessException)
                  {
                     continue;
                  }
                  // Skips folders whose child list already has at least as many entries as there
                  // are subdirectories, such as siblings built earlier in this loop. Example: a
                  // folder with no subdirectories gives 0 >= 0, so it is not descended into.
                  if (folder.Subfolder.Count >= dir.Count())
                     continue;

                  CreateDirectory(dir, folder.Subfolder);
               }
               try
               {
                  // Files are added after the child folders, so they come last under each node.
                  newFolder.GetFiles();
               }
               catch (UnauthorizedAccessException)
               {
                  // An unreadable folder stays in the tree without files.
               }
               // Checking the node cascades to everything just built, so the whole new tree starts
               // selected.
               newFolder.Selected = true;
            }
         }
         RegisterFolders(FolderList[0].Subfolder);
      }

      private void GetFiles(
         ObservableCollection<Folder> folders,
         List<string> fileList)
      {

         // Recurses into every node, checked or not, so a checked file below an unchecked folder
         // is still collected.
         foreach (var folder in folders)
         {
            // add file to list to convert
            if (folder is Model.File && folder.Selected)
            {
               Model.File fold = (Model.File)folder;
               fileList.Add(fold.SourcePath);
            }
            GetFiles(folder.Subfolder, fileList);
         }
      }

      private void UncheckFiles(
      ObservableCollection<Folder> folders,
      List<string> fileList)
      {

         foreach (var folder in folders)
         {
            // Only File nodes whose source path is in the list are unchecked; folders keep their
            // state.
            if (folder is Model.File)
            {
               Model.File file = folder as Model.File;
               if (fileList.Contains(file.SourcePath))
               {
                  file.Selected = false;
               }
            }
            UncheckFiles(folder.Subfolder, fileList);
         }
      }

      /// <summary>
      /// Depth-first over the collection and all its descendants, so each node then listens to its
      /// own direct children. The node that owns the collection is not wired by this call.
      /// </summary>
      private void RegisterFolders(
         ObservableCollection<Folder> folders)
      {
         foreach (var folder in folders)
         {
            folder.RegisterEvents();
            RegisterFolders(folder.Subfolder);
         }
      }

      /// <summary>
      /// Mirror of RegisterFolders: detaches each node's handlers from its direct children
      /// throughout the subtree.
      /// </summary>
      private void CleanupFolders(
         ObservableCollection<Folder> folders)
      {
         foreach (var folder in folders)
         {
            folder.Cleanup();
            CleanupFolders(folder.Subfolder);
         }
      }

      private void ConvertFiles()
      {
         _appLog.Info("Start conversion to " + (AccessFile? "Access" : "Excel") + " ...");
         _appLog.Debug("Using configuration: " + ConfigurationFile);

         // The wait cursor stays until the UI thread is idle again, which is after the conversion
         // below returns.
         MouseBusyHelper busyHelper = new MouseBusyHelper();
         busyHelper.SetBusyState();

         // open file
         var converter = !AccessFile ? (HistoryConversionBase)new HistoryToExcelConverter(SourcePath) : (HistoryConversionBase)new HistoryToAccessConverter();
         List<string> files = new List<string>();
         GetFiles(FolderList, files);
         if (files.Count > 0)
         {
            _appLog.Debug("Converting file/s: " + string.Join(",", files));
            // The returned list is compared with the checked files to find which ones were not
            // imported.
            var notImportedFiles = converter.Execute(files);
            //if only some files wrere not imported, then uncheck those that were imported.
            if (notImportedFiles.Count > 0 && notImportedFiles.Count < files.Count)
            {
               // Example: 5 checked files with 2 not imported leaves those 2 checked and unchecks
               // the other 3; when none or all fail, the selection stays as it was.
               List<string> convertedFiles = files.Except(notImportedFiles).ToList();
               UncheckFiles(FolderList, convertedFiles);
            }
         }
         // Logged even when no file was checked and nothing was converted.
         _appLog.Info("Finished conversion");
      }

      private void CreateDefaultConfig()
      {
         // Runs when the setting is empty or points to a missing file. The "default" marker counts
         // as present while the default file exists.
         if (string.IsNullOrEmpty(ConfigurationFile) || (!System.IO.File.Exists(ConfigurationFile)
            && !(ConfigurationFile == "default" && System.IO.File.Exists(Environment.CurrentDirectory + "\\ltt_history_config.xml"))))
         {
            var defaultConfig = new LttHistoryColumnConfig();
            defaultConfig.CreateDefaultConfiguration();
            // The default column configuration overwrites any file of that name in the working
            // directory, and the setting is then switched to the marker.
            Config.Save(Environment.CurrentDirectory + "\\ltt_history_config.xml", defaultConfig);
            ConfigurationFile = "default";
            _appLog.Debug("Created new default config file");
         }
      }
   }
}
