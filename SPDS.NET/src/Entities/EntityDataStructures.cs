/*
 * Captures one grid column's settings and one grid row's object selection as read-only snapshots,
 * and turns each into a pipe-separated tag-and-value string. PropertyDataClass reads fixed row
 * positions of its column (0 header, 3 precision, 4 width, 5 and 6 identifiers), while
 * ObjectDataClass reads two named cells of its row.
 */
using System.Windows.Forms;
namespace SPDS.NET.Entities
{
    internal class PropertyDataClass
    {
        public PropertyDataClass(DataGridViewColumn _col)
        {
            ID = -1;
            Header = "";
            ObjectID = -1;
            PropertyID = -1;
            Precision = "";
            Width = 0;
            int col = _col.Index;
            ID = col;
            Header = _col.DataGridView.Rows[0].Cells[col].Value.ToString();
            ObjectID = System.Convert.ToInt32(_col.DataGridView.Rows[5].Cells[col].Value);
            PropertyID = System.Convert.ToInt32(_col.DataGridView.Rows[6].Cells[col].Value);
            if (_col.DataGridView.Rows[3].Cells[col].ReadOnly == false)
            {
                object cellObject = _col.DataGridView.Rows[3].Cells[col];
                if (cellObject != null && ((DataGridViewCell)cellObject).Value != null)
                {
                    // The cast throws if the editable row 3 cell is not a combo box cell.
                    DataGridViewComboBoxCell comboCell = (DataGridViewComboBoxCell) cellObject;
                    Precision = comboCell.Value.ToString();
                }
            }
            Width = System.Convert.ToDouble(_col.DataGridView.Rows[4].Cells[col].Value);
        }

        public int ID { get; }
        public string Header { get; }
        public int ObjectID { get; }
        public int PropertyID { get; }
        public string Precision { get; }
        public double Width { get; }

        public string ToXDataString()
        {
            // Writes tag and value pairs in a fixed order. For example, ID 2, header Name, ids 5
            // and 7, precision 0.00 and width 25 give cid2|hdrName|oid5|pid7|prc0.00|wdt25. The
            // width is formatted with the current culture.
            string str = "";
            str = str + "cid" + ID + "|";
            str = str + "hdr" + Header + "|";
            str = str + "oid" + ObjectID + "|";
            str = str + "pid" + PropertyID + "|";
            str = str + "prc" + Precision + "|";
            str = str + "wdt" + Width;
            return str;
        }
    }

    internal class ObjectDataClass
    {
        public ObjectDataClass(DataGridViewRow _row)
        {
            ObjectID = -1;
            SelectionType = SelectionEnum.All;
            ObjectID = System.Convert.ToInt32(_row.Cells["c_objectid"].Value);
            // The cast accepts any integer, whether or not SelectionEnum names it.
            SelectionType = (SelectionEnum)System.Convert.ToInt32(_row.Cells["c_edittype"].Value);
        }

        public int ObjectID { get; }
        public SelectionEnum SelectionType { get; }
        public FilterPropertyEnum FilterProperty { get; }
        public FilterOperatorEnum FilterOperator { get; }

        public string ToXDataString()
        {
            // Gives, for example, oid5|stp2, with the selection type written as its integer value.
            string str = "";
            str = str + "oid" + ObjectID + "|";
            str = str + "stp" + ((int)SelectionType);
            return str;
        }
    }
}
