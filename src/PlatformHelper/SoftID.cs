/*
 * Gives each install a persistent software ID. On first access it either reads the ID from a file
 * in the writable path or generates one and writes it there. The result is cached in a static
 * field for the rest of the process. If no ID could be obtained, the getter stores "gen_failed"
 * and returns that.
 */
using System;
using System.IO;
using UnityEngine;

namespace PlatformHelper
{
    public class SoftID
    {
        const string KDeviceSoftIDFile = "soft-id-v2.data";

        /// <summary>
        /// This flag is set before any file work, so a failed attempt is not retried during this
        /// run.
        /// </summary>
        static bool hasInit = false;
        static string s_softID = "";
        public static string id
        {
            get
            {
                Init();
                // An empty value comes from an empty file or from a failed read, and "gen_failed"
                // then replaces it permanently in the cache.
                if (string.IsNullOrEmpty(s_softID))
                {
                    s_softID = "gen_failed";
                }
                return s_softID;
            }
        }

        private static string GenerateID()
        {
            // The 16-digit timestamp is followed by a 3-digit number from 100 to 998 (Next
            // excludes 999), which gives a 19-character ID.
            string timestamp = DateTime.Now.ToString("yyyyMMddHHmmssff");
            uint randseed = (uint)(new System.Random(DateTime.Now.Millisecond).Next(100, 999));

            return timestamp + randseed.ToString();
        }

        public static void Init()
        {
            if (hasInit) return;
            hasInit = true;

            var itemID = "";
            // WritablePath is joined without a separator, so it needs to end with one.
            string file = FileUtils.WritablePath + KDeviceSoftIDFile;
            try
            {
                // When there is no file yet, a new ID is generated and saved so that later runs
                // read back the same value.
                if (!File.Exists(file))
                {
                    itemID = GenerateID();

                    if (!Directory.Exists(FileUtils.WritablePath))
                    {
                        Directory.CreateDirectory(FileUtils.WritablePath);
                    }

                    FileStream fs = File.Open(file, FileMode.Create, FileAccess.ReadWrite);
                    if (fs != null)
                    {
                        StreamWriter sw = new StreamWriter(fs);
                        sw.WriteLine(itemID);
                        sw.Close();
                        fs.Close();
                    }
                    else
                    {
                        Debug.LogError("Create file failed: " + file);
                    }
                }
                else
                {
                    FileStream fs = File.Open(file, FileMode.Open);
                    if (fs != null)
                    {
                        StreamReader sr = new StreamReader(fs);
                        // Only the first line is used, and an empty file gives null here.
                        itemID = sr.ReadLine();
                        sr.Close();
                        fs.Close();
                    }
                    else
                    {
                        Debug.LogError("Open file failed: " + file);
                    }
                }
            }
            catch (Exception ex)
            {
                // After any exception, this run uses a freshly generated ID instead.
                itemID = GenerateID();
                Debug.LogError(ex);
            }

            // A null ID becomes "", which the id getter then maps to "gen_failed".
            s_softID = itemID != null ? itemID.ToString() : "";
        }
    }
}
