using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace MxCheckDataComparisonTool
{
    /// <summary>
    /// A file of named tables (databases) read a page of rows at a time: the tables with their
    /// sizes, the columns of one, and its rows as Data.
    /// </summary>
    public abstract class GridDataModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string FileName_ { get; set; }
        public List<Data> DataList_ { get; } = new List<Data>();
        public List<Database> DatabaseList_ { get; } = new List<Database>();
        public List<ColumnInfo> ColumnInfoList_ { get; } = new List<ColumnInfo>();
        public ulong TotalRow_ { get; set; }
        public decimal MaxPage_ { get; set; }
        /// <summary>Rows written by the last export.</summary>
        public int FilterCount_ { get; set; }

        /// <summary>Fills DataList_ with the rows start to end of the table.</summary>
        public abstract void load_data(string datasetname, int start, int end);
        public abstract List<Database> read_database_list();
        /// <summary>The matrix held by a row's cell.</summary>
        public abstract double[,] get_array_data(Data row_d, int column);
        /// <summary>Fills ColumnInfoList_ with the table's columns.</summary>
        public abstract void load_data_column(string database_name);
        public abstract void write_csv(string path, string dbname, int start, ulong end);
    }

    public enum DataTypes
    {
        Single,
        Double,
        Int32,
        Int64,
        Boolean,
        String,
        UnicodeString,
        Virtual,
        Array,
        Date,
        Compound,
    }

    public class ColumnInfo
    {
        public string Name_ { get; set; }
        public DataTypes Type_ { get; set; }
        public string TypeName_ { get; set; }
        /// <summary>The column's position in its table.</summary>
        public int No_ { get; set; }
        /// <summary>Whether an export writes the column.</summary>
        public bool IsSelected_ { get; set; }

        public virtual ColumnInfo Clone()
        {
            return (ColumnInfo)MemberwiseClone();
        }
    }

    public class Database
    {
        public string Name_ { get; set; }
        public ulong Rows_ { get; set; }
        public ulong Cols_ { get; set; }
    }

    /// <summary>One row: a value for each column.</summary>
    public class Data
    {
        public object[] colums_ { get; set; }
    }

    public class NpzDataRow
    {
        public NpzDataCol[] NpzDataCols_ { get; set; }

        public class NpzDataCol
        {
            public object Value_ { get; protected set; }
        }

        /// <summary>A cell that holds a matrix: its bytes as stored, rows by columns.</summary>
        public class NpzDataCol_Matrix : NpzDataCol
        {
            public NpzDataCol_Matrix(byte[] bytes, DataTypes type, int rows, int cols)
            {
                Value_ = bytes;
            }
        }

        /// <summary>A cell decoded as numpy stores it: little-endian numbers, fixed-length strings.</summary>
        public class NpzDataCol_Value : NpzDataCol
        {
            public NpzDataCol_Value(byte[] bytes, DataTypes type)
            {
                switch (type)
                {
                    case DataTypes.Single: Value_ = BitConverter.ToSingle(bytes, 0); break;
                    case DataTypes.Double: Value_ = BitConverter.ToDouble(bytes, 0); break;
                    case DataTypes.Int32: Value_ = BitConverter.ToInt32(bytes, 0); break;
                    case DataTypes.Int64: Value_ = BitConverter.ToInt64(bytes, 0); break;
                    case DataTypes.Boolean: Value_ = bytes[0] != 0; break;
                    case DataTypes.String: Value_ = Encoding.UTF8.GetString(bytes).TrimEnd('\0'); break;
                    case DataTypes.UnicodeString: Value_ = Encoding.UTF32.GetString(bytes).TrimEnd('\0'); break;
                    case DataTypes.Virtual: Value_ = ""; break;
                    case DataTypes.Date:
                        Value_ = string.Format("{0:D4}-{1:D2}-{2:D2}", BitConverter.ToInt32(bytes, 0), BitConverter.ToInt32(bytes, 4), BitConverter.ToInt32(bytes, 8));
                        break;
                    default: Value_ = bytes; break;
                }
            }
        }
    }
}
