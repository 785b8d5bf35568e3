namespace EventLoggerAndDebug
{
    /// <summary>
    /// Level of a log entry, from the least to the most severe. The parts name the same level in
    /// several spellings (Basso/Low, Warning/WARNING, Error/ERROR/Errors/Errore); those share one
    /// value.
    /// </summary>
    public enum DebugLevel
    {
        Verbose,
        TraceOn,
        Low,
        Basso = Low,
        Normal,
        Level2,
        Medium,
        Status,
        Usefull,
        Check,
        IndependentDll,
        DebugNonStop,
        NotificationAndLog,
        Alert,
        Warning,
        WARNING = Warning,
        High,
        Exception,
        Error,
        ERROR = Error,
        Errors = Error,
        Errore = Error,
        Severe,
        Critical,
        Panic
    }
}
