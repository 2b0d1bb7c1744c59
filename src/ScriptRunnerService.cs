namespace Quest.ZendeRel.ScriptRunner
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Management.Automation;
    using System.ServiceProcess;
    using System.Threading;

    /// <summary>
    /// Runs the packaged main script in PowerShell on a background thread.
    /// </summary>
    internal class ScriptRunnerService : ServiceBase
    {
        private Program program;
        //Stops the running pipeline; no field holds a PowerShell type, so that Main loads this class without the engine
        private Action stopScript;

        public ScriptRunnerService(Program program)
        {
            this.program = program;
            this.ServiceName = program.settings.ServiceName;
        }

        protected override void OnStart(string[] args)
        {
            // OnStart must return promptly, so the script runs on its own thread. As a background
            // thread it does not hold the process open.
            Thread worker = new Thread(RunScript);
            worker.IsBackground = true;
            worker.Start();
        }

        protected override void OnStop()
        {
            // A local copy, so the worker clearing stopScript between the check and the call
            // cannot cause a null call.
            Action stop = stopScript;
            if (stop != null)
            {
                stop();
            }
        }

        private void RunScript()
        {
            try
            {
                String scriptsPath = program.settings.ScriptsPath;
                // The script's file name comes from the "MainScript" resource and is resolved
                // inside the Scripts folder.
                String mainScript = Path.Combine(scriptsPath, (String)program.resmgr.GetObject("MainScript"));
                // Relative paths in the script resolve against the Scripts folder.
                Environment.CurrentDirectory = scriptsPath;

                using (PowerShell ps = PowerShell.Create())
                {
                    ps.AddScript(File.ReadAllText(mainScript));
                    // Set before Invoke so OnStop can interrupt the running pipeline.
                    stopScript = ps.Stop;
                    ps.Invoke();
                }
            }
            catch (PipelineStoppedException)
            {
                //Stopped by OnStop
                return;
            }
            catch (Exception ex)
            {
                EventLog.WriteEntry(ex.Message, EventLogEntryType.Error);
            }

            // After a normal end or an error the service stops itself. A stop from OnStop returns
            // above instead.
            stopScript = null;
            Stop();
        }
    }
}
