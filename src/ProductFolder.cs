namespace Quest.ZendeRel.ScriptRunner
{
    using System;
    using System.Reflection;

    public static class ProductFolder
    {
        /// <summary>
        /// Full path of this assembly's file. It gives the default service name and path.
        /// </summary>
        public static String ExecuteFile
        {
            get { return Assembly.GetExecutingAssembly().Location; }
        }
    }
}
