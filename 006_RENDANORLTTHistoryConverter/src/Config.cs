/*
 * Reads and writes settings objects of any class type as XML files. Load creates and saves a
 * default instance when the file is missing, so a file exists after the first successful call.
 * Save serializes under a process-wide lock so two saves cannot interleave their writes.
 */
using RENDANOR.LTT.Config;
using System;
using System.IO;
using System.Xml.Serialization;

namespace RENDANOR.LTT.HistoryConverter
{
   public static class Config
   {
      static Object writeLock = new Object();
      /// <SUMMARY>
      /// Loads the settings
      /// </SUMMARY>
      public static T Load<T>(
         String path)
         where T : class, new()
      {
         T config = default(T);
         if (!File.Exists(path))
         {
            config = new T();
            // The folder of path must already exist, or creating the file throws.
            Config.Save(path, config);
         }
         else
         {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            // The file is opened read-only and shared for reading, so other readers are not
            // blocked; a malformed file makes Deserialize throw to the caller.
            using (FileStream fileStream =
                new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
               config = serializer.Deserialize(fileStream) as T;
               fileStream.Close();
            }
         }
         return config;
      }

      /// <SUMMARY>
      /// Saves the settings
      /// </SUMMARY>
      public static void Save<T>(
         String path,
         T conf) where T : class
      {
         lock (writeLock)
         {
            XmlSerializerNamespaces xmlNameSpace = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace keeps the xsi and xsd declarations
            // off the root element.
            xmlNameSpace.Add("", "");

            XmlSerializer xsSubmit = new XmlSerializer(typeof(T));
            // FileMode.Create truncates an existing file, and FileShare.None keeps other handles
            // out while writing.
            using (FileStream fileStream =
                new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
            {
               xsSubmit.Serialize(fileStream, conf, xmlNameSpace);
               fileStream.Flush();
               fileStream.Close();
            }
         }
      }
   }
}
