namespace Quest.ZendeRel.ScriptRunner
{
    using System;
    using System.IO;
    using System.ServiceProcess;

    /// <summary>
    /// Service settings from the command line. Defaults come from this exe's own name and path.
    /// </summary>
    public class ScriptRunnerParameters : ICloneable
    {
        public static class ArgName
        {
            public const String Service = "-service";
            public const String Name = "-name";
            public const String ServiceExec = "-serviceexec";
        }

        public ScriptRunnerParameters(String[] args)
        {
            ServiceName = Path.GetFileNameWithoutExtension(ProductFolder.ExecuteFile);
            ServiceDisplayName = ServiceName;
            ServiceStartType = ServiceStartMode.Automatic;
            ServiceAccount = ServiceAccount.LocalSystem;
            ServicePath = ProductFolder.ExecuteFile;

            for (int i = 0; i < args.Length; i++)
            {
                // Options match in any case, and a leading "/" counts as "-", so "/SERVICE" equals
                // "-service".
                String line = args[i].ToLower().Trim();
                if (line.StartsWith("/"))
                {
                    line = "-" + line.Substring(1);
                }

                // An option missing its value is ignored, so a trailing "-service" leaves the
                // command None.
                Boolean hasValue = i + 1 < args.Length;
                if (line == ArgName.Service && hasValue)
                {
                    String word = args[++i].Trim();
                    // The word is matched to enum names ignoring case. An unknown word leaves the
                    // command as it was.
                    foreach (ServiceCommand command in Enum.GetValues(typeof(ServiceCommand)))
                    {
                        if (String.Equals(command.ToString(), word, StringComparison.OrdinalIgnoreCase))
                        {
                            ServiceCommand = command;
                        }
                    }
                }
                else if (line == ArgName.Name && hasValue)
                {
                    // The name keeps its case, unlike the option, and also becomes the display
                    // name.
                    ServiceName = args[++i];
                    ServiceDisplayName = ServiceName;
                }
                else if (line == ArgName.ServiceExec)
                {
                    ServiceExec = true;
                }
            }
        }

        public ServiceCommand ServiceCommand { get; set; }
        public Boolean ServiceExec { get; set; }
        public String ServiceName { get; set; }
        public String ServiceDisplayName { get; set; }
        public String ServiceDescription { get; set; }
        public ServiceStartMode ServiceStartType { get; set; }
        public ServiceAccount ServiceAccount { get; set; }
        public String ServiceUserName { get; set; }
        public String ServicePassword { get; set; }
        public String ServicePath { get; set; }

        /// <summary>
        /// Scripts folder beside the service exe: "Runner\ScriptRunner.exe" gives "Runner\Scripts".
        /// </summary>
        public String ScriptsPath
        {
            get { return Path.Combine(Path.GetDirectoryName(ServicePath), "Scripts"); }
        }

        /// <summary>
        /// Shallow copy. All members are strings or value types, so editing the clone leaves the
        /// original untouched.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
