namespace Quest.ZendeRel.ScriptRunner
{
    using System;
    using System.IO;

    public static class IOUtils
    {
        // Returns true when the folder did not exist and was created.
        public static Boolean CheckOrCreateDirectory(String path)
        {
            // CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
                return true;
            }
            return false;
        }
    }
}
