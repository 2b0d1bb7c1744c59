namespace Quest.ZendeRel.ScriptRunner
{
    using System;
    using System.IO;

    public static class DirectoryInfoExtension
    {

        /// <summary>
        /// Returns null instead of throwing when the path is null, malformed, too long or not
        /// permitted.
        /// </summary>
        public static DirectoryInfo CreateDirectoryInfo(string path)
        {

            DirectoryInfo ret = null;
            try
            {
                ret = new DirectoryInfo(path);
            }
            catch (ArgumentNullException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (System.Security.SecurityException)
            {
            }
            catch (PathTooLongException)
            {
            }

            return ret;
        }

        /// <summary>
        /// True when nothing is left to delete, so a null or missing directory counts as deleted.
        /// Security and IO failures give false; other exceptions propagate.
        /// </summary>
        public static Boolean DeleteEx(this DirectoryInfo di, Boolean recursive)
        {
            if (di == null || !di.Exists)
            {
                return true;
            }

            bool ret = false;
            try
            {
                di.Delete(recursive);
                ret = true;
            }
            catch (System.Security.SecurityException)
            {
            }
            catch (System.IO.IOException)
            {
            }

            return ret;
        }
    }   
}
