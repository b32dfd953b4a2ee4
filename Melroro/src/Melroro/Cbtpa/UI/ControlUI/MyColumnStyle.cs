/*
 * Holds the settings for one displayed column: header text, width, the data column it reads, a
 * data type string, and optional extras (a value list, an image flag and a foreground brush). The
 * four constructors fill growing subsets of these public fields, and any field a constructor skips
 * keeps its default of null or false.
 */
using System.Collections;
using System.Drawing;

namespace Melroro.Cbtpa.UI.ControlUI
{
    /// <summary>
    /// MyColumnStyle
    /// </summary>
    public class MyColumnStyle
    {
        public string HeadName;
        public int PerWidth;
        public string DataColumnName;
        public string DataType;
        public ArrayList DataList;
        public bool IfImage = false;
        /// <summary>
        /// 最后一列单元格的前景画刷，用于设置单元格的前景与背景相同
        /// </summary>
        public Brush FontforeBrush;

        /// <summary>
        /// Leaves DataList and FontforeBrush null and IfImage false.
        /// </summary>
        public MyColumnStyle(string headName, int perWidth, string dataColumnName, string dataType)
        {
            HeadName = headName;
            PerWidth = perWidth;
            DataColumnName = dataColumnName;
            DataType = dataType;
        }

        public MyColumnStyle(string headName, int perWidth, string dataColumnName,
            string dataType, ArrayList dataList)
        {
            HeadName = headName;
            PerWidth = perWidth;
            DataColumnName = dataColumnName;
            DataType = dataType;
            DataList = dataList;
        }

        public MyColumnStyle(string headName, int perWidth, string dataColumnName,
            string dataType, ArrayList dataList, bool ifImage)
        {
            HeadName = headName;
            PerWidth = perWidth;
            DataColumnName = dataColumnName;
            DataType = dataType;
            DataList = dataList;
            IfImage = ifImage;
        }

        /// <summary>
        /// Sets a foreground brush but not IfImage, so a column built this way is never an image
        /// column unless the field is changed afterwards.
        /// </summary>
        public MyColumnStyle(string headName, int perWidth, string dataColumnName,
            string dataType, ArrayList dataList, Brush fontforeBrush)
        {
            HeadName = headName;
            PerWidth = perWidth;
            DataColumnName = dataColumnName;
            DataType = dataType;
            DataList = dataList;
            FontforeBrush = fontforeBrush;
        }
    }
}
