using System;
using System.IO;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    /// <summary>
    /// Helper Class for File Names
    /// </summary>
    public static class FileName
    {
        /// <summary>
        /// NLog and log4net use filenumbers for multiple rollover log files. see:
        /// https://github.com/NLog/NLog/wiki/File-target
        /// http://stackoverflow.com/questions/2640577/how-do-they-make-rollingfileappender-in-log4net-to-increase-number-in-filename
        /// this function coomplies with that convenction to produce not colliding filepaths
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetIndexedPathIfNeccessary(string filePath)
        {
            if (File.Exists(filePath))
            {
                var folder = Path.GetDirectoryName(filePath);
                var fileName = "";
                var fileExists = true;
                var i = 1;
                while(fileExists)
                {
                    fileName = folder + "\\" + Path.GetFileNameWithoutExtension(filePath) + "(" + i + ")" + Path.GetExtension(filePath);
                    fileExists = File.Exists(fileName);
                    i++;
                }
            
                filePath = fileName;
            }
            return filePath;
        }

        /// <summary>
        /// Tests if the folder exists. If not the folder will be created.
        /// </summary>
        public static void CreateDirecotryIfNeccessary(String filePath)
        {
            // Checks the file path itself but creates its parent folder; CreateDirectory does
            // nothing if that folder already exists.
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            }
        }

        public static string HandleFilePathTags(string filePath)
        {
            // The two tags read the clock separately, so across midnight date and time may come
            // from different days.
            filePath = filePath.Replace("<time>", DateTime.Now.ToString("HHmmssfff"));
            filePath = filePath.Replace("<date>", DateTime.Now.ToString("yyyyMMdd"));
            return filePath;
        }
    }
}
