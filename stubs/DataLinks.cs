// Stand-in for Windows' OLE DB data-link dialog (MSDASC.DataLinks) and the ADODB connection it
// edits, which are part of Windows and can't be had: the connection string is asked for in a
// plain input box.
using Microsoft.VisualBasic;

namespace ADODB
{
    public interface _Connection
    {
        string ConnectionString { get; set; }
    }

    public class Connection : _Connection
    {
        public string ConnectionString { get; set; }
    }
}

namespace MSDASC
{
    public class DataLinks
    {
        /// <summary>A new connection, or null when the box is cancelled (left empty).</summary>
        public object PromptNew()
        {
            var text = Interaction.InputBox("Connection string", "Data Link");
            return text == "" ? null : new ADODB.Connection { ConnectionString = text };
        }

        /// <summary>Edits the connection's string in place; false when the box is cancelled.</summary>
        public bool PromptEdit(ref object connection)
        {
            var cn = (ADODB._Connection)connection;
            var text = Interaction.InputBox("Connection string", "Data Link", cn.ConnectionString);
            if (text == "")
                return false;
            cn.ConnectionString = text;
            return true;
        }
    }
}
