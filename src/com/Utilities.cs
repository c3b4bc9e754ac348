/*
 * Resolves the application's working folders and creates them on demand. It also supplies small
 * helpers for copying files, reading connection strings and turning digit strings into numbers.
 * Every folder getter starts from GetWorkPath, which caches the root in the static WORK_PATH and
 * calls CheckPath. CheckPath walks a path one level at a time and hands each missing level to
 * CreateDir. Failures come back as message strings, with null meaning success.
 */
using System;
using System.Security.Principal;
using System.IO;
using System.Security.AccessControl;
using System.Configuration;

namespace DockWalkLib.com
{
    public class Utilities
    {
        /// <summary>
        /// Empty means not yet resolved. A caller may set it beforehand to choose another root,
        /// because GetWorkPath only fills it when it is empty.
        /// </summary>
        public static string WORK_PATH = "";

        public const string DATA_PATH = @"\service\DockWalk";
        public const string LOG_PATH = @"\log";
        public const string INI_PATH = @"\ini";
        public const string TMP_PATH = @"\tmp";

        //*************************************************
        public static string GetWorkPath()
        {
            // Resolved once per process from the root of the current directory plus DATA_PATH,
            // then reused by every later call.
            if (string.IsNullOrEmpty(WORK_PATH))
            {
                String app_current_dir = Path.GetPathRoot(Directory.GetCurrentDirectory());
                WORK_PATH = app_current_dir + DATA_PATH;
            }

            // Runs on every call and its error result is discarded, so a missing root only shows
            // up when later file work fails.
            CheckPath(WORK_PATH);

            return WORK_PATH;
        }
        //********************************************
        public static string GetLogPath()
        {
           string workPath = GetWorkPath();
           // Only joins the subfolder name. The log folder itself gets created when Log asks
           // CheckPath for the full dated path.
           string path = workPath + LOG_PATH;
            return path;
        }
        //********************************************
        public static string GetIniPath()
        {
            string workPath = GetWorkPath();
            string path = workPath + INI_PATH; 
            return path;
        }
        //********************************************
        public static string GetTmpPath()
        {
            string workPath = GetWorkPath();
            string path = workPath + TMP_PATH;
            return path;
        }
        //***********************************
        public static string CheckPath(string mPath)
        {            
            string error = null;

            // An existing path returns at once without checking any of its levels.
            if (Directory.Exists(mPath)) return null;

            // Splitting C:\a\b gives C:, a and b. The loop then checks C:\a and then C:\a\b,
            // creating each missing level in turn.
            string[] arrPath = mPath.Split(new char[] { '\\' });
            string path = arrPath[0];
            int j = 1;
            // A UNC path such as \\host\share\x splits into two empty entries, then host. The walk
            // therefore starts from \\host and appends share and x.
            if (string.IsNullOrEmpty(arrPath[1]))
            {
                path = @"\\" + arrPath[2];
                j = 3;
            }

            for (int i = j; i < arrPath.Length; i++ )
            {
                path = path + @"\" + arrPath[i];
                if (!Directory.Exists(path))
                {
                    error = CreateDir(path);
                    // The first failure stops the walk, because deeper levels cannot be made
                    // without it. Its message is returned.
                    if (error != null) break;
                }
            }

            return error;
        }
        //*************************************************
        public static string CreateDir(string mPath)
        {
            string error = null;

            try
            {
                // After creating the folder, grants the current Windows user full control on it. A
                // failure in either step is returned with a CheckPath prefix.
                Directory.CreateDirectory(mPath);

                DirectorySecurity sec = Directory.GetAccessControl(mPath);
                sec.AddAccessRule(new FileSystemAccessRule(WindowsIdentity.GetCurrent().User, FileSystemRights.FullControl, AccessControlType.Allow));
                Directory.SetAccessControl(mPath, sec);
            }
            catch (Exception ex)
            {
                error = "CheckPath - Error: " + ex.Message;
            }

            return error;
        }
        //***********************************
        public static string CopyFile(string mScrFile, string mDestFile)
        {
            string error = null;

            try
            {
                // File.Copy does not overwrite, so an existing destination file comes back as an
                // error string.
                File.Copy(mScrFile, mDestFile);
            }
            catch (Exception ex)
            {
                error = "CopyFile - Error: " + ex.Message;
            }

            return error;
        }
        //***********************************
        public static string GetConnString(string name, string defaultConnStr)
        {
            // Looks up the named entry in the application configuration. A missing entry falls
            // back to the given default.
            ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings[name];
            return setting == null ? defaultConnStr : setting.ConnectionString;
        }
        //***********************************
        public static int GetSum(string code)
        {
            int len = code.Length;
            int sum = 0;
            // Adds each character's digit value, so 4071 gives 12. Characters that do not parse
            // count as 0, because getInteger returns 0 for them.
            for (int i = 0; i < len; i++)
            {
                string digit = code.Substring(i, 1);
                try
                {
                    sum = sum + getInteger(digit);
                }
                catch
                {
 
				}
            }

            return sum;
        }
        //***********************************
        public static int getInteger(string str)
        {
            int num = 0;
            try
            {
                // Null, non-numeric and out-of-range text all yield 0, so a stored 0 cannot be
                // told apart from a failed parse. Convert.ToInt32 accepts surrounding spaces and a
                // leading sign, so " -5" gives -5.
                if (str != null) num = Convert.ToInt32(str);
            }
            catch
            {
 
			}
            return num;
        }
    }
}
