namespace MxExcelAddInUI
{
    public class MetaKeyManager
    {
        /// <summary>
        /// What a workspace or variable is: for a variable its name, shape "(rows,cols)", summary,
        /// type and the Key_ of its workspace; for a workspace its name, description and Key_.
        /// </summary>
        public class MetaData
        {
            public string Key_ { get; set; }
            public string Name_ { get; set; }
            public string Description_ { get; set; }
            public string Shapes_ { get; set; }
            public string SummaryData_ { get; set; }
            public VariableItem._Type Type_ { get; set; }
            public string RequestJsonStr_ { get; set; }
            public string WorkspaceKey_ { get; set; }
        }
    }
}
