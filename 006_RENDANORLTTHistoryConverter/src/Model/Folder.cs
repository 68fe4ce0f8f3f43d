/*
 * Models the source folder tree shown for selection, where each Folder node keeps its child
 * folders and its .his files together in Subfolder, with File nodes as leaves. Checking or
 * unchecking a node cascades the Selected flag down through the whole subtree. After
 * RegisterEvents, a parent listens to its direct children. While the parent is unchecked but some
 * child is checked or already coloured, the parent turns its Colour to CadetBlue. Raising Colour
 * again passes the change up to the next listening parent.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace RENDANOR.LTT.HistoryConverter.Model
{
   public class File : Folder
   {
      public string SourcePath { get; set; }
      public string TargetPath
      {
         get
         {
            // Example: Directory C:\data gives C:\data\Converted_His_Data.mdb.
            return Directory + @"\Converted_His_Data.mdb";
         }
      }
      public string Name
      {
         get
         {
            if (string.IsNullOrEmpty(SourcePath))
               return null;

            // Takes the text after the last backslash, e.g. C:\data\a.his gives a.his; with no
            // backslash LastIndexOf is -1, so the whole path is returned.
            return SourcePath.Substring(SourcePath.LastIndexOf(@"\") + 1);
         }
      }

      public new string Directory { get; set; }
   }

   public class Folder : ViewModelBase
   {
      public string Name
      {
         get
         {
            if (!String.IsNullOrWhiteSpace(Path))
               return Path.Substring(Path.LastIndexOf(@"\") + 1);
            else
               return null;
         }
      }

      public Boolean Selected
      {
         get
         {
            return _selected;
         }
         set
         {
            // Each child's setter cascades further, so setting one node reaches the whole subtree;
            // the event for this node is raised before its children change.
            _selected = value;
            OnPropertyChanged("Selected");
            foreach (var folder in Subfolder)
            {
               folder.Selected = value;
            }
         }
      }
      private Boolean _selected { get; set; }
      
      public string Path { get; set; }

      public ObservableCollection<Folder> Subfolder { get; set; } = new ObservableCollection<Folder>();
      public ObservableCollection<File> Files { get; set; } = new ObservableCollection<File>();

      public string Colour { get; set; } = "white";

      public void GetFiles()
      {
         if (!string.IsNullOrEmpty(Path))
         {
            // Only the top level of Path is searched; subdirectories get their own nodes and their
            // own call, and a folder that can't be read throws here.
            foreach (var filePath in System.IO.Directory.GetFiles(Path, "*.his"))
            {
               File newFile = new File();
               newFile.SourcePath = filePath;
               newFile.Directory = Path;
               if (!Subfolder.Any(x => x.Path == newFile.SourcePath))
               {
                  Subfolder.Add(newFile);
               }
            }
         }
      }

      #region events

      private void OnPropertyChanged(
         object sender,
         System.ComponentModel.PropertyChangedEventArgs e)
      {
         // Any property change of a child lands here, including its Colour, which is how a
         // CadetBlue mark climbs several levels.
         if (Subfolder.Count > 0 && !this.Selected)
         {
            foreach (var folder in Subfolder)
            {
               // The loop stops at the first checked or marked child; White is set only while no
               // such child has been seen.
               if (folder.Selected || folder.Colour == "CadetBlue")
               {
                  this.Colour = "CadetBlue";
                  break;
               }
               else
               {
                  this.Colour = "White";
               }
            }
         }
         else
         {
            this.Colour = "White";
         }
         OnPropertyChanged("Colour");
      }

      public void Cleanup()
      {
         foreach (var folder in Subfolder)
         {
            // Each call removes one subscription per child, so a node registered twice needs two
            // cleanups to be fully detached.
            folder.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnPropertyChanged);
         }
      }

      public void RegisterEvents()
      {
         foreach (var folder in Subfolder)
         {
            // Only direct children are wired; MainViewModel walks the tree to call this on each
            // node.
            folder.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnPropertyChanged);
         }
      }

      #endregion
   }
}
