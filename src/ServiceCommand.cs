namespace Quest.ZendeRel.ScriptRunner
{
    /// <summary>
    /// None = 0 is the default value of an unset ServiceCommand field.
    /// </summary>
    public enum ServiceCommand
    {
        None = 0,
        Start = 1,
        Stop = 2,
        Pause = 3,
        Continue = 4,
        Install = 5,
        Uninstall = 6
    }
}
