namespace Quest.ZendeRel.ScriptRunner
{
    using System;
    using System.IO;

    public static class IOUtils
    {
        public static void CheckOrCreateDirectory(String path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }
    }
}
