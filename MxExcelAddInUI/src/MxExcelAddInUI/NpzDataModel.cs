/*
 * Reads numpy .npz archives by walking their zip entries and reading each entry's bytes directly
 * from the file, showing each .npy array as a table of rows and typed columns. read_database_list
 * visits every local header, parses each .npy header, and records where its header text and row
 * data begin. load_data_column finds one entry and rebuilds ColumnInfoList_ from its header;
 * header_parsing turns the dtype text into one column-info object per field, and their TotalByte_
 * values add up to the fixed byte length of one row. load_data, write_csv and write_byte_arr then
 * seek to row offsets from the data start and decode rows through read_data_page. ColumnInfoList_
 * is shared state that every header_parsing call replaces, so it must describe the same entry that
 * is later read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using System.IO;
using System.Windows.Documents;
using MxCheckDataComparisonTool;


namespace MxExcelAddInUI
{
    /// <summary>
    /// Grid model over one .npz file; FileName_ is reopened read-only by every method that reads,
    /// so no stream is held between calls.
    /// </summary>
    public class NpzDataModel : GridDataModel
    {
        protected double dataProgress_;
        protected double dataMaxium_;
        public NpzDataModel(string filename) {FileName_ = filename;}
        /// <summary>
        /// Both setters raise a change notification only when the value actually differs, so
        /// assigning the same value again notifies nothing.
        /// </summary>
        public double DataProgress_ { get { return dataProgress_; } 
            set { if (dataProgress_ != value) { dataProgress_ = value; RaisePropertyChanged("DataProgress_");}}}
        public double DataMaxium_ { get { return dataMaxium_; }
            set { if (dataMaxium_ != value) { dataMaxium_ = value; RaisePropertyChanged("DataMaxium_"); } } }

        /// <summary>
        /// When true, load_data_column accepts the first entry whose name is not __METADATA__INFO
        /// (case-insensitive), whatever name was asked for.
        /// </summary>
        public bool Read_first_ {get;set;}
        /// <summary>
        /// One field of a structured dtype; parsing fills name, type, element size and shape, and
        /// TotalByte_ is the number of bytes the field takes in each row, which read_data_page uses
        /// to slice rows into cells.
        /// </summary>
        public class NpzColumnInfo : ColumnInfo
        {
            public int ShapeRow_ { get; set; }
            public int ShapeCol_ { get; set; }
            public char Endian_ { get; set; }
            public int DataTypeByte_ { get; set; } //byte size
            public int TotalByte_ { get; set; }
            public bool IsCustom_ { get; set; }
            /// <summary>
            /// Takes one field's text without its outer parentheses, such as 'x','&lt;f8' or
            /// 'x','&lt;f8',(3,4), where the first part may itself be a (title,name) tuple.
            /// </summary>
            public virtual void parsing(string str)
            {
                List<string> splitted_str = UserFunctions.SplitColumnHeader(str);
                string tuple_name_string =  UserFunctions.GetNestedString(splitted_str[0], '(', ')');
                // With a (title,name) pair the last element becomes the name, so ('t','x') yields
                // x.
                if (tuple_name_string == null)
                {
                    Name_ = splitted_str[0].Replace("'", "");
                }
                else
                { 
                    string[] names_column = tuple_name_string.Replace("'", "").Split(',');
                    Name_ = names_column[names_column.Length - 1]; // last is actual column name
                }
                // The second part is the dtype code: byte 0 is the byte order, byte 1 the kind,
                // and the rest the size, so "<f8" gives Endian_ '<', kind 'f', 8 bytes.
                string info = splitted_str[1].Trim();
                Endian_ = info[0];
                DataTypeByte_ = Convert.ToInt32(info.Substring(2));
                // Only a size of exactly 4 picks the 32-bit type; every other float or integer
                // size maps to the 64-bit type.
                if (info[1] == 'f')
                {
                    if (DataTypeByte_ == 4)
                    {
                        Type_ = DataTypes.Single;
                        TypeName_ = "float";
                    }
                    else
                    {
                        Type_ = DataTypes.Double;
                        TypeName_ = "double";
                    }
                }
                else if (info[1] == 'i')
                {
                    if (DataTypeByte_ == 4)
                    {
                        Type_ = DataTypes.Int32;
                        TypeName_ = "int32";
                    }
                    else
                    {
                        Type_ = DataTypes.Int64;
                        TypeName_ = "int64";
                    }
                }
                else if (info[1] == 'b')
                {
                    Type_ = DataTypes.Boolean;
                    TypeName_ = "Boolean";
                }
                else if (info[1] == 'S')
                {
                    Type_ = DataTypes.String;
                    TypeName_ = "String[" + DataTypeByte_.ToString() + "]";
                }
                else if (info[1] == 'U')
                {
                    Type_ = DataTypes.UnicodeString;
                    TypeName_ = "String[" + DataTypeByte_.ToString() + "]";
                    // A 'U' code counts characters stored as 4 bytes each, so "<U10" becomes 40
                    // bytes while TypeName_ still shows String[10]; checked raises
                    // OverflowException on overflow.
                    DataTypeByte_ = checked(DataTypeByte_ * 4);
                }
                else if (info[1] == 'V')
                {
                    Type_ = DataTypes.Virtual;
                    TypeName_ = "Empty";
                }
                else
                {
                    Type_ = DataTypes.String;
                    TypeName_ = "String[" + DataTypeByte_.ToString() + "]";
                }
                // Without a third part the field is a single cell per row.
                if (splitted_str.Count < 3)
                {
                    ShapeRow_ = 1;
                    ShapeCol_ = 1;
                    IsCustom_ = false;
                }
                else
                {
                    // A shape like (3,4) gives 3 rows and 4 columns and (3,) gives 3 by 1; a
                    // trailing L on a number is removed first, and a shape with no comma makes
                    // names[1] throw IndexOutOfRangeException.
                    string[] names = splitted_str[2].Replace("(", "").Replace(")", "").Split(new char[] { ',' });
                    ShapeRow_ = Convert.ToInt32(names[0].Replace("L", ""));
                    if (names[1] != "")
                        ShapeCol_ = Convert.ToInt32(names[1].Replace("L", ""));
                    else
                        ShapeCol_ = 1;
                    IsCustom_ = true;
                    // For shaped fields the element type survives only in TypeName_, such as
                    // double[3,4], because Type_ is overwritten with Array; get_array_data reads
                    // the element kind back from that prefix.
                    TypeName_ = TypeName_ + "[" + ShapeRow_.ToString() + "," + ShapeCol_.ToString() + "]";
                    Type_ = DataTypes.Array;
                }
                // Bytes per row for this field: "<f8" with shape (3,4) gives 3*4*8 = 96; checked
                // raises OverflowException rather than wrapping.
                TotalByte_ = checked(ShapeRow_ * ShapeCol_ * DataTypeByte_);
            }
            //-------------------------
            public override ColumnInfo Clone()
            {
                // MemberwiseClone keeps the runtime subclass and copies every field shallowly, so
                // a clone keeps its shape and byte sizes.
                return (ColumnInfo)MemberwiseClone();
            }
            //-------------------------
        }
        /// <summary>
        /// Describes a plain array that has no field list; header_parsing uses it only to learn the
        /// element type and the second dimension, then builds one column per element.
        /// </summary>
        public class NpzColumnInfo_Array : NpzColumnInfo
        {
            public override void parsing(string str)
            {
                // Once quotes are stripped, the text is expected to look like "<f8", with the kind
                // at index 1 and the size from index 2.
                string info = UserFunctions.GetDescrString(str).Replace("'", "");
                DataTypeByte_ = Convert.ToInt32(info.Substring(2));
                if (info[1] == 'f')
                {
                    if (DataTypeByte_ == 4)
                    {
                        Type_ = DataTypes.Single;
                        TypeName_ = "float";
                    }
                    else
                    {
                        Type_ = DataTypes.Double;
                        TypeName_ = "double";
                    }
                }
                else if (info[1] == 'i')
                {
                    if (DataTypeByte_ == 4)
                    {
                        Type_ = DataTypes.Int32;
                        TypeName_ = "int32";
                    }
                    else
                    {
                        Type_ = DataTypes.Int64;
                        TypeName_ = "int64";
                    }
                }
                else if (info[1] == 'b')
                {
                    Type_ = DataTypes.Boolean;
                    TypeName_ = "Boolean";
                }
                else
                {
                    Type_ = DataTypes.String;
                    TypeName_ = "String[" + DataTypeByte_.ToString() + "]";
                }
                // The shape is read from the text after 'shape': (100, 3) gives ShapeCol_ 3, and
                // (100,) gives 1; Convert.ToInt32 accepts the leading space.
                int inx = str.IndexOf("'shape'");
                string shape_str = UserFunctions.GetNestedString(str.Substring(inx, str.Length - inx), '(', ')');
                ShapeRow_ = 1;
                // An empty shape () leaves ShapeCol_ at its default 0, so header_parsing then
                // builds no columns.
                if (shape_str != "")
                {
                    string[] names = shape_str.Split(',');
                    if (names[1] == "")
                        ShapeCol_ = 1;
                    else
                        ShapeCol_ = Convert.ToInt32(names[1].Replace("L", ""));
                }
                IsCustom_ = false;
                // Each column made from this array holds a single element, so its row share is one
                // element's bytes.
                TotalByte_ = DataTypeByte_;
            }
        }
        //---date
        public class NpzColumnInfo_Date : NpzColumnInfo
        {
            /// <summary>
            /// Any field whose text names year, month and day becomes a single 12-byte cell of type
            /// Date; only its name is taken from the text, and any shape is ignored.
            /// </summary>
            public override void parsing(string str)
            {
                #region shape 확인
                List<string> columnstr_splitted = UserFunctions.SplitColumnHeader(str);
                string tuple_name_string = UserFunctions.GetNestedString(columnstr_splitted[0], '(', ')');
                if (tuple_name_string == null)
                {
                    Name_ = columnstr_splitted[0].Replace("'", "");
                }
                else
                {
                    string[] names_column = tuple_name_string.Replace("'", "").Split(',');
                    Name_ = names_column[names_column.Length - 1]; // last is actual column name
                }
                Type_ = DataTypes.Date;
                TypeName_ = "Date";
                DataTypeByte_ = 12;
                ShapeRow_ = 1;
                ShapeCol_ = 1;
                IsCustom_ = false;
                TotalByte_ = checked(ShapeRow_ * ShapeCol_ * DataTypeByte_);
                #endregion
            }
        }

        //---shock
        public class NpzColumnInfo_Shock : NpzColumnInfo
        {
            /// <summary>
            /// A field containing 'add' and 'mul' becomes Double-typed cells of 16 bytes each,
            /// optionally repeated by a shape in the third part; TypeName_ is not set here.
            /// </summary>
            public override void parsing(string str)
            {
                List<string> splitted_str = UserFunctions.SplitColumnHeader(str);
                string tuple_name_string = UserFunctions.GetNestedString(splitted_str[0], '(', ')');
                if (tuple_name_string == null)
                {
                    Name_ = splitted_str[0].Replace("'", "");
                }
                else
                {
                    string[] names_column = tuple_name_string.Replace("'", "").Split(',');
                    Name_ = names_column[names_column.Length - 1];
                }
                Type_ = DataTypes.Double;
                DataTypeByte_ = 16;
                ShapeRow_ = 1;
                ShapeCol_ = 1;
                IsCustom_ = false;
                // Same shape rule as the base parser, but Type_ stays Double instead of switching
                // to Array.
                if (splitted_str.Count > 2)
                {
                    string[] names_column = splitted_str[2].Replace("(", "").Replace(")", "").Split(',');
                    ShapeRow_ = Convert.ToInt32(names_column[0].Replace("L", ""));
                    if (names_column[1] != "")
                        ShapeCol_ = Convert.ToInt32(names_column[1].Replace("L", ""));
                    else
                        ShapeCol_ = 1;
                    IsCustom_ = true;

                }
                TotalByte_ = checked(ShapeRow_ * ShapeCol_ * DataTypeByte_);
            }
        }
        //---compound
        public class NpzColumnInfo_Compound : NpzColumnInfo
        {
            /// <summary>
            /// Handles a field whose dtype is itself a bracketed list of sub-fields; the element
            /// size is the sum of the sub-field sizes.
            /// </summary>
            public override void parsing(string str)
            {
                // tuple is the text inside the first [ ] pair, that is, the sub-field list.
                string tuple = UserFunctions.GetNestedString(str, '[', ']');
                List<string> columnstr_splitted = UserFunctions.SplitColumnHeader(str);
                string tuple_name_string = UserFunctions.GetNestedString(columnstr_splitted[0], '(', ')');
                if (tuple_name_string == null)
                {
                    Name_ = columnstr_splitted[0].Replace("'", "");
                }
                else
                {
                    string[] names_column = tuple_name_string.Replace("'", "").Split(',');
                    Name_ = names_column[names_column.Length - 1];
                }
                List<string> sub_columns_splitted = UserFunctions.SplitColumnHeader(tuple);
                Type_ = DataTypes.Compound;
                DataTypeByte_ = 0;
                // Each sub-field's parenthesised text is sized by ParseSimpleDataType: sub-fields
                // <f8 and <i4 give 8 + 4 = 12 bytes per element.
                foreach (string sub_column in sub_columns_splitted)
                {
                    DataTypeByte_ = checked(DataTypeByte_ + UserFunctions.ParseSimpleDataType(UserFunctions.GetNestedString(sub_column, '(', ')')).DataTypeByte_);
                }
                ShapeRow_ = 1;
                ShapeCol_ = 1;
                IsCustom_ = false;
                if (columnstr_splitted.Count > 2)
                {
                    string[] names_column = columnstr_splitted[2].Replace("(", "").Replace(")", "").Split(',');
                    ShapeRow_ = Convert.ToInt32(names_column[0].Replace("L", ""));
                    if (names_column[1] != "")
                        ShapeCol_ = Convert.ToInt32(names_column[1].Replace("L", ""));
                    else
                        ShapeCol_ = 1;
                    IsCustom_ = true;
                }
                // With shape (2,) and the 12-byte element above, the field takes 2*1*12 = 24 bytes
                // per row.
                TotalByte_ = checked(ShapeRow_ * ShapeCol_ * DataTypeByte_);
            }
        }

        /// <summary>
        /// HeaderStreamPosition_ is where the entry's stored bytes start (the .npy magic),
        /// DataStreamPosition_ is the byte after the header's newline where row 0 begins, and
        /// HeaderStr is the header text from just before descr.
        /// </summary>
        public class NpzDatabase : Database
        {
            public long HeaderStreamPosition_ { get; set; }
            public long DataStreamPosition_   { get; set; }
            public string HeaderStr           { get; set; }
        }

        /// <summary>
        /// Fills DataList_ with rows start..end inclusive of one entry, rebuilding ColumnInfoList_
        /// from that entry's stored header first.
        /// </summary>
        public override void load_data(string datasetname, int start, int end)   // start, end are physical rows
        {
            DataList_.Clear();

            #region header_parsing
            using (FileStream strmRead = new FileStream(FileName_, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                BinaryReader binaryReader = new BinaryReader(strmRead);
                // First throws InvalidOperationException when no entry has this name; the null
                // check only catches an entry that is not an NpzDatabase.
                NpzDatabase ndb = DatabaseList_.Where(d => d.Name_ == datasetname).First() as NpzDatabase;
                if (ndb == null)
                    return;
                // The reader is left at row 0, because read_data_page seeks relative to the
                // current position.
                binaryReader.BaseStream.Seek(ndb.DataStreamPosition_, System.IO.SeekOrigin.Begin);
                Tuple<ulong, ulong> header_data = header_parsing(ndb.HeaderStr);
                TotalRow_ = header_data.Item1;
                // TotalRow_ / 1000 is integer division done before the decimal cast, so Round
                // changes nothing: 2500 rows give 3 pages, and 2000 rows also give 3.
                MaxPage_ = Math.Round((decimal)(TotalRow_ / 1000)) + 1;

                // The end is clamped to the last row: with 500 rows and end 999, rows stop at 499.
                int end_row = Math.Min((int)TotalRow_ - 1, end);
                // One row's byte length is the sum of every column's TotalByte_; the buffer's
                // Length is what read_data_page uses for seeking.
                int data_buffer_size = ColumnInfoList_.Sum(x => (x as NpzColumnInfo).TotalByte_);
                byte[] data_buffer = new byte[data_buffer_size];

                int[] data_byte_info = ColumnInfoList_.Select(x => (x as NpzColumnInfo).TotalByte_).ToArray();
                bool[] data_is_custom = ColumnInfoList_.Select(x => (x as NpzColumnInfo).IsCustom_).ToArray();

                // ToArray forces the lazy read while the file is still open and before anything
                // else moves the reader.
                NpzDataRow[] npzdatarows = read_data_page(data_byte_info, data_buffer, data_is_custom, ColumnInfoList_.ToList(), binaryReader, start, end_row).ToArray();
                foreach (NpzDataRow npzdatarow in npzdatarows)
                {
                    Data obj = new Data() { colums_ = npzdatarow.NpzDataCols_.Select(c => c.Value_).ToArray() };
                    DataList_.Add(obj);
                }
            }
            #endregion
        }

        /// <summary>
        /// Returns rows start..end inclusive as a lazy sequence, so nothing is read until it is
        /// enumerated, and the caller must enumerate it while the stream is open and the reader
        /// still sits at row 0.
        /// </summary>
        public static IEnumerable<NpzDataRow> read_data_page(int[] data_byte_info, byte[] data_buffer, bool[] data_is_custom, List<ColumnInfo> columnInfoList, BinaryReader binaryReader, int start, int end)
        {
            int page = end - start + 1;
            // Rows are fixed-length, so row start begins at start times the row length: 20-byte
            // rows and start 1000 skip 20000 bytes.
            long start_pos = (long)(start) * data_buffer.Length;
            binaryReader.BaseStream.Seek(start_pos, SeekOrigin.Current);
            // A count of 0 (end = start - 1) yields no rows; a negative count makes
            // Enumerable.Range throw ArgumentOutOfRangeException.
            return Enumerable.Range(1, page).Select(i =>
            {
                NpzDataRow npzdatarow = new NpzDataRow();
                npzdatarow.NpzDataCols_ = new NpzDataRow.NpzDataCol[data_byte_info.Length];
                for (int j = 0; j < data_byte_info.Length; j++)
                {
                    // Each column gets a fresh array of exactly its TotalByte_ bytes, read in
                    // column order; at the end of the stream ReadBytes returns fewer bytes.
                    data_buffer = binaryReader.ReadBytes(data_byte_info[j]);
                    NpzColumnInfo info = columnInfoList[j] as NpzColumnInfo;
                    // Shaped fields keep their dimensions in a matrix cell; all others decode as a
                    // single value of Type_.
                    if (data_is_custom[j])
                    {
                        NpzDataRow.NpzDataCol_Matrix col = new NpzDataRow.NpzDataCol_Matrix(data_buffer, info.Type_, info.ShapeRow_, info.ShapeCol_);
                        npzdatarow.NpzDataCols_[j] = col;
                    }
                    else
                    {
                        npzdatarow.NpzDataCols_[j] = new NpzDataRow.NpzDataCol_Value(data_buffer, info.Type_);
                    }
                }
                return npzdatarow;
            });
        }
        /// <summary>
        /// Replaces ColumnInfoList_ with the columns described by an .npy header dict and returns
        /// the row count together with the number of columns built.
        /// </summary>
        public Tuple<ulong, ulong> header_parsing(string header)
        {
            ColumnInfoList_.Clear();
            string tuple_str = UserFunctions.GetNestedString(header, '[', ']');
            string tuple_descr_str;
            // With no [ ] field list the array is plain: its second dimension becomes that many
            // columns named "0", "1" and so on, each one element wide.
            if (tuple_str == null)
            {
                NpzColumnInfo_Array info = new NpzColumnInfo_Array();
                info.parsing(header);
                for (int i = 0; i < info.ShapeCol_; i++)
                {
                    NpzColumnInfo c = new NpzColumnInfo();
                    c.No_ = i;
                    c.DataTypeByte_ = info.DataTypeByte_;
                    // TotalByte_ here equals one element's size, because the array parser sets it
                    // that way.
                    c.TotalByte_ = info.TotalByte_;
                    c.ShapeRow_ = 1;
                    c.ShapeCol_ = 1;
                    c.Type_ = info.Type_;
                    c.TypeName_ = info.TypeName_;
                    c.Name_ = i.ToString();
                    ColumnInfoList_.Add(c);
                }
            }
            else
            {
                // Spaces are removed so the window arithmetic below lines up with the field text.
                tuple_str = tuple_str.Replace(" ", "");
                int prev_start = 0;
                int prev_end = tuple_str.Length;
                // Walks the field list one parenthesised field at a time, at most 2000 fields,
                // stopping when no further parenthesised text is found.
                for (int i = 0; i < 2000; i++)
                {
                    // prev_start and prev_end define the unread window, and start is the offset of
                    // the next '(' within it, which skips the separating comma.
                    int start = tuple_str.Substring(prev_start, prev_end).IndexOf('(');
                    tuple_descr_str = UserFunctions.GetNestedString(tuple_str.Substring(prev_start + start, prev_end - start), '(', ')');
                    if (tuple_descr_str == null)
                        break;

                    #region  array조건
                    // Tests run in this order and the first match wins, so a field naming year,
                    // month and day is a Date even if it also contains brackets.
                    if (tuple_descr_str.Contains("'year'") && tuple_descr_str.Contains("'month'") && tuple_descr_str.Contains("'day'"))//date
                    {
                        NpzColumnInfo_Date info = new NpzColumnInfo_Date() { No_ = i };
                        info.parsing(tuple_descr_str);
                        ColumnInfoList_.Add(info);
                    }
                    else if (tuple_descr_str.Contains("'add'") && (tuple_descr_str.Contains("'mul'")))//shock
                    {
                        NpzColumnInfo_Shock info = new NpzColumnInfo_Shock() { No_ = i };
                        info.parsing(tuple_descr_str);
                        ColumnInfoList_.Add(info);
                    }
                    else if (UserFunctions.GetNestedString(tuple_descr_str, '[', ']') != null)
                    {
                        // compound
                        NpzColumnInfo_Compound info = new NpzColumnInfo_Compound() { No_ = i };
                        info.parsing(tuple_descr_str);
                        ColumnInfoList_.Add(info);
                    }
                    else
                    {
                        //normal
                        NpzColumnInfo info = new NpzColumnInfo() { No_ = i };
                        info.parsing(tuple_descr_str);
                        ColumnInfoList_.Add(info);
                    }
                    #endregion

                    // The window moves past the field text, its offset and its two parentheses: in
                    // "('a','<f8'),('b','<i4')" the first field is 9 characters long, so
                    // prev_start becomes 11 and prev_end 12, leaving ",('b','<i4')".
                    prev_start = prev_start + tuple_descr_str.Length + start + 2;
                    prev_end = prev_end - tuple_descr_str.Length - start - 2;

                }
            }
            // The row count is the first number in the shape: (1500L, 3L) gives 1500 after the
            // trailing L is dropped, and () leaves rows at 1.
            int j_inx = header.IndexOf("'shape'");
            string str2 = UserFunctions.GetNestedString(header.Substring(j_inx, header.Length - j_inx), '(', ')');
            ulong rows = 1;
            // The column count is the number of column objects built, not the shape's second
            // number.
            ulong cols = (ulong)ColumnInfoList_.Count;
            if (str2 != "")
            {
                string[] DataExtent = str2.Split(new char[] { ',' });
                if (DataExtent[0].Contains('L'))
                {
                    rows = Convert.ToUInt64(DataExtent[0].Substring(0, DataExtent[0].Length - 1));
                }
                else
                {
                    rows = Convert.ToUInt64(DataExtent[0]);
                }
            }
            return new Tuple<ulong, ulong>(rows, cols);
        }


        /// <summary>
        /// Whether the 30 bytes read are a zip entry's local header; past the last entry comes the
        /// central directory, whose records have another signature.
        /// </summary>
        static bool is_local_header(byte[] header)
        {
            return BitConverter.ToUInt32(header, 0) == 0x04034b50;
        }

        /// <summary>
        /// The size of a zip entry from its local header; numpy writes 0xFFFFFFFF there and the
        /// size into the zip64 extra field (id 1, whose first 8 bytes are the uncompressed size).
        /// </summary>
        static long entry_size(byte[] local_header, byte[] extra)
        {
            uint size = BitConverter.ToUInt32(local_header, 22);
            // Scans extra records (2-byte id, 2-byte length, then data) only when the header holds
            // the 0xFFFFFFFF marker: a record with id 1 and length 16 yields the 8 bytes at i + 4;
            // with no such record the marker itself is returned.
            for (int i = 0; size == 0xFFFFFFFF && i + 4 <= extra.Length; i += 4 + BitConverter.ToUInt16(extra, i + 2))
            {
                if (BitConverter.ToUInt16(extra, i) == 1)
                    return (long)BitConverter.ToUInt64(extra, i + 4);
            }
            return size;
        }

        // read database list one by one
        public override List<Database> read_database_list()  // for provider1
        {
            // Each entry's header_parsing call also replaces ColumnInfoList_, so after the scan it
            // describes the last entry read.
            DatabaseList_.Clear();

            using (FileStream fileStream = new FileStream(FileName_, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                 BinaryReader binaryReader = new BinaryReader(fileStream);
                while (true)
                {
                    byte[] originalheader_arr = binaryReader.ReadBytes(30);
                    // Offset 26 of a zip local header holds the file name length; a zero length
                    // ends the scan.
                    short filename_length = originalheader_arr[26];  // the length of file in npz zip file
                    if (filename_length == 0 || !is_local_header(originalheader_arr))
                        break;
                    byte[] filename_buffer = binaryReader.ReadBytes(filename_length);
                    var name_str = System.Text.Encoding.UTF8.GetString(filename_buffer);
                    if (name_str.First() == 0)
                        break;
                    // Drops the four-character extension, turning data.npy into data.
                    name_str = name_str.Substring(0, name_str.Length - 4);
                    // Offset 28 holds the extra field length; the extra bytes are kept so
                    // entry_size can find a zip64 size.
                    ushort extra_length = System.BitConverter.ToUInt16(originalheader_arr, 28);
                    byte[] extra_buffer = binaryReader.ReadBytes(extra_length);
                    // Marks the start of the entry's stored bytes; the skip to the next entry is
                    // measured from here.
                    long origin_position = binaryReader.BaseStream.Position; //npz의 실제 파일을 읽는 곳
                    binaryReader.ReadBytes(11); // the .npy magic, version and header length, and the header's "{"
                    byte[] buffer = new byte[32768];
                    int ii = 0;
                    byte chk = (byte)'\n'; //10
                    // The .npy header text ends with '\n'; bytes are read one at a time up to and
                    // including it, at most 32768.
                    while (ii < 32768)
                    {
                        buffer[ii] = binaryReader.ReadByte();
                        if (buffer[ii] == chk)
                            break;
                        ii++;
                    }
                    // The reader now sits on the first data byte, which load_data and the writers
                    // later seek back to.
                    long header_origin_pos = binaryReader.BaseStream.Position;
                    var header_str = System.Text.Encoding.UTF8.GetString(buffer);
                    // inx points at the quote before descr, so the text starts at 'descr';
                    // splitting on '\n' then drops the newline and the zero bytes left in the
                    // unused buffer.
                    int inx = header_str.IndexOf("descr") - 1;
                    header_str = header_str.Substring(inx, header_str.Length - (inx + 1));
                    string[] header_splitted = header_str.Split(new[] { '\n' });
                    Tuple<ulong, ulong> rows_cols = header_parsing(header_splitted[0]);
                    DatabaseList_.Add(new NpzDatabase()
                    {
                        Name_ = name_str, Rows_ = rows_cols.Item1, Cols_ = rows_cols.Item2,
                        HeaderStreamPosition_ = origin_position, DataStreamPosition_ = header_origin_pos, HeaderStr = header_splitted[0],                    
                    });

                    try
                    {
                        // The next local header is sought at the entry start plus its size from
                        // entry_size; if the seek throws, the scan ends and the entries already
                        // collected are returned.
                        long data_stream_length = entry_size(originalheader_arr, extra_buffer);
                        binaryReader.BaseStream.Seek(origin_position, SeekOrigin.Begin);
                        binaryReader.BaseStream.Seek(data_stream_length, SeekOrigin.Current);
                    }
                    catch (Exception)
                    {
                        break;
                    }
                }
            }
            return DatabaseList_;
        }
        /// <summary>
        /// Decodes a shaped numeric cell into a ShapeRow_ x ShapeCol_ grid of doubles from the
        /// cell's raw bytes.
        /// </summary>
        public override double[,] get_array_data(Data row_d, int column)
        {
            NpzColumnInfo info = ColumnInfoList_[column] as NpzColumnInfo;
            int row_size = info.ShapeRow_;
            int column_size = info.ShapeCol_;
            int byte_size = info.DataTypeByte_;  // the element's: 4 for float and int32, 8 for double and int64
            int total_byte = column_size * byte_size;
            // For shaped fields Type_ is Array, so the element kind comes from the TypeName_
            // prefix, such as int32[2,3].
            bool is_int = info.TypeName_.StartsWith("int");
            double[,] data_arr = new double[row_size, column_size];

            byte[] data_buffer = row_d.colums_[column] as byte[];
            for (int i = 0; i < row_size; i++)
            {
                for(int j = 0; j < column_size; j++)
                {
                    // Elements are stored row-major: in a 2x3 float grid, element (1,2) starts at
                    // 1*12 + 2*4 = 20.
                    int pos = i * total_byte + j * byte_size;
                    if (byte_size == 4)
                        data_arr[i, j] = is_int ? BitConverter.ToInt32(data_buffer, pos) : BitConverter.ToSingle(data_buffer, pos);
                    else
                        data_arr[i, j] = is_int ? BitConverter.ToInt64(data_buffer, pos) : BitConverter.ToDouble(data_buffer, pos);
                }
                
            }
            return data_arr;
        }
        /// <summary>
        /// Updates ColumnInfoList_
        /// </summary>
        /// <param name="database_name"></param>
        public override void load_data_column(string database_name)  // for provider1
        {
            using (FileStream fileStream = new FileStream(FileName_, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                 BinaryReader binaryReader = new BinaryReader(fileStream);
                // i counts entries visited; the scan gives up once it passes 100.
                int i = 0;
                while (true)
                {
                    i = i + 1;
                    byte[] originalheader_arr = binaryReader.ReadBytes(30);
                    short filename_length = originalheader_arr[26];  // the length of file in npz zip file
                    // no entry left: the name is not in the file
                    if (!is_local_header(originalheader_arr))
                        break;
                    byte[] filename_buffer = binaryReader.ReadBytes(filename_length);
                    var name_str = System.Text.Encoding.UTF8.GetString(filename_buffer);
                    name_str = name_str.Substring(0, name_str.Length - 4);
                    ushort extra_length = System.BitConverter.ToUInt16(originalheader_arr, 28);
                    byte[] extra_buffer = binaryReader.ReadBytes(extra_length);
                    //--------------------------------
                    // read header
                    if (name_str.ToUpper() == database_name.ToUpper() || (Read_first_ && name_str.ToUpper()!= "__METADATA__INFO"))
                    {
                        // The reader is at the start of this entry's stored bytes, because the
                        // name and extra field were already read.
                        binaryReader.ReadBytes(11); // the .npy magic, version and header length, and the header's "{"
                        byte[] buffer = new byte[32768];
                        int ii = 0;
                        byte chk = (byte)'\n'; //10
                        while (ii < 32768)
                        {
                            buffer[ii] = binaryReader.ReadByte();
                            if (buffer[ii] == chk)
                                break;
                            ii++;
                        }
                        var header_str = System.Text.Encoding.UTF8.GetString(buffer);
                        int inx = header_str.IndexOf("descr") - 1;
                        header_str = header_str.Substring(inx, header_str.Length - (inx + 1));
                        string[] header_splitted = header_str.Split(new[] { '\n' });
                        header_parsing(header_splitted[0]);
                        // Stops at the first match, so ColumnInfoList_ describes that entry; if
                        // nothing matches, ColumnInfoList_ is left as it was.
                        break;
                    }
                    try
                    {
                        long data_stream_length = entry_size(originalheader_arr, extra_buffer);
                        // The skip starts from the current position, which is already the start of
                        // the entry's bytes, since its header was not read.
                        binaryReader.BaseStream.Seek(data_stream_length, SeekOrigin.Current);
                    }
                    catch (Exception)
                    {
                        break;
                    }
                    if (i > 100)
                        break;
                }
            }
        }

        /// <summary>
        /// Writes rows start up to end (exclusive) to a CSV without a header line, keeping only
        /// selected columns; ColumnInfoList_ must already describe dbname because the header is not
        /// parsed here.
        /// </summary>
        public override void write_csv(string path, string dbname, int start, ulong end)
    {
            using (System.IO.StreamWriter file = new System.IO.StreamWriter(path))
            using (FileStream strmRead = new FileStream(FileName_, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                BinaryReader binaryReader = new BinaryReader(strmRead);

                NpzDatabase ndb = DatabaseList_.Where(d => d.Name_ == dbname).First() as NpzDatabase;
                if (ndb == null)
                    return;
                // The row count comes from the value recorded by read_database_list, not from a
                // fresh parse of the header.
                TotalRow_ = ndb.Rows_;
                MaxPage_ = Math.Round((decimal)(TotalRow_ / 1000)) + 1;

                ulong EndRow_ = Math.Min(TotalRow_, end);
                ulong StartRow_ = (ulong)start;

                int data_buffer_size = ColumnInfoList_.Sum(x => (x as NpzColumnInfo).TotalByte_);
                byte[] data_buffer = new byte[data_buffer_size];

                int[] data_byte_info = ColumnInfoList_.Select(x => (x as NpzColumnInfo).TotalByte_).ToArray();
                bool[] data_is_custom = ColumnInfoList_.Select(x => (x as NpzColumnInfo).IsCustom_).ToArray();
                FilterCount_ = 0;
                // No_ is the column's position in ColumnInfoList_, because header_parsing numbers
                // columns by index; the query is lazy and is re-run for each Contains.
                var selected_indexes = ColumnInfoList_.Where(c => c.IsSelected_).Select(c => c.No_);
                // the rows from start up to, not including, end, a page of 1000 rows at a time
                for (ulong k = StartRow_ / 1000; Math.Max(k * 1000, StartRow_) < EndRow_; k++)
                {
                    // With start 1500 and end 3200, pages cover 1500..1999, 2000..2999 and
                    // 3000..3199; at k = 4 the test 4000 < 3200 fails.
                    ulong page_start = Math.Max(k * 1000, StartRow_);
                    ulong page_end = Math.Min(((k + 1) * 1000) - 1, EndRow_ - 1);
                    // Each page seeks back to row 0, because read_data_page offsets from the
                    // current position.
                    binaryReader.BaseStream.Seek(ndb.DataStreamPosition_, System.IO.SeekOrigin.Begin);
                    NpzDataRow[] npzdatarows = read_data_page(data_byte_info, data_buffer, data_is_custom, ColumnInfoList_.ToList(), binaryReader, (int)page_start, (int)page_end).ToArray();
                    foreach (NpzDataRow npzdatarow in npzdatarows)
                    {
                        // The j in Where is the cell's position in the row, matched against the
                        // selected No_ values.
                        IEnumerable<object> filtered_row = npzdatarow.NpzDataCols_.Select(c => c.Value_).ToList().Where((c, j) => selected_indexes.Contains(j));
                        // FilterCount_ ends as the number of rows written.
                        FilterCount_++;
                        file.WriteLine(string.Join(",", filtered_row));
                    }
                }
            }
        }
        // write all records into byte array
        public byte[] write_byte_arr(string dbname)
        {
            // Builds the whole CSV in memory: a line of column names, then every row with all
            // columns, returned as UTF-8 bytes.
            StringBuilder sb = new StringBuilder();
            using (FileStream strmRead = new FileStream(FileName_, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // First throws InvalidOperationException before the null check when no entry has
                // this name.
                NpzDatabase ndb = DatabaseList_.Where(d => d.Name_ == dbname).First() as NpzDatabase;
                BinaryReader binaryReader = new BinaryReader(strmRead);
                if (ndb == null)
                    return null;
                TotalRow_ = ndb.Rows_;
                MaxPage_ = Math.Round((decimal)(TotalRow_ / 1000)) + 1;

                ulong end_row = TotalRow_;
                ulong start_row = 0;

                int data_buffer_size = ColumnInfoList_.Sum(x => (x as NpzColumnInfo).TotalByte_);
                byte[] data_buffer = new byte[data_buffer_size];

                int[] data_byte_info = ColumnInfoList_.Select(x => (x as NpzColumnInfo).TotalByte_).ToArray();
                bool[] data_is_custom = ColumnInfoList_.Select(x => (x as NpzColumnInfo).IsCustom_).ToArray();

                // writing header
                string[] headers = ColumnInfoList_.Select(c => c.Name_).ToArray();
                sb.AppendLine(String.Join(",", headers));

                // writing contents
                for (ulong k = 0; k < MaxPage_; k++)
                {
                    start_row = (k) * 1000;
                    end_row = Math.Min(((k + 1) * 1000) - 1, TotalRow_ - 1);
                    // Each page seeks back to row 0 before read_data_page applies its relative
                    // offset.
                    binaryReader.BaseStream.Seek(ndb.DataStreamPosition_, System.IO.SeekOrigin.Begin);
                    NpzDataRow[] npzdatarows = read_data_page(data_byte_info, data_buffer, data_is_custom, ColumnInfoList_.ToList(), binaryReader, (int)start_row, (int)end_row).ToArray();
                    foreach (NpzDataRow npzdatarow in npzdatarows)
                    {
                        object[] df = npzdatarow.NpzDataCols_.Select(c => c.Value_).ToArray();
                        sb.AppendLine(String.Join(",", df));
                    }
                }

                // The text is encoded only after every page is appended, so memory grows with the
                // size of the whole entry.
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }
}
