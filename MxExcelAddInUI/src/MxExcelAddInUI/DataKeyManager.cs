namespace MxExcelAddInUI
{
    /// <summary>Named by IValueLoadProgress's signature only.</summary>
    public class DataKeyManager
    {
        public class ValueData
        {
        }
    }

    /// <summary>Named by IValueLoadProgress's signature only.</summary>
    public class ProgressCounter
    {
    }
}
