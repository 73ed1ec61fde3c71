using System.Windows.Forms;

namespace SPDS.NET.Helpers
{
    internal static class ListViewExtensions
    {
        /// <summary>
        /// Marks the sorted column's header with an arrow for the order (none for SortOrder.None)
        /// and clears the arrow from every other header.
        /// </summary>
        public static void SetSortIcon(this ListView listView, int columnIndex, SortOrder order)
        {
            for (int i = 0; i < listView.Columns.Count; i++)
            {
                ColumnHeader h = listView.Columns[i];
                string text = h.Text.TrimEnd('▲', '▼').TrimEnd();
                h.Text = i == columnIndex && order != SortOrder.None ? text + (order == SortOrder.Ascending ? " ▲" : " ▼") : text;
            }
        }
    }
}
