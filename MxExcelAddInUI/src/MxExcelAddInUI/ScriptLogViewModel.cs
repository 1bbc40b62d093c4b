/*
 * Script log view model that adds nothing to LogViewModel.
 */
using Newtonsoft.Json;
using System.Windows;

namespace MxExcelAddInUI
{
    public class ScriptLogViewModel : LogViewModel
    {

        public ScriptLogViewModel()
        {

        }
    }
}
