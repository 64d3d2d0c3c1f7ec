/*
 * Fills a DataGridView with items of any type through a caller-supplied Update2Dgv delegate, which
 * writes an item into a given row index; cols holds column names and flagIndex picks the key
 * column.
 */
using System.Collections.Generic;
using System.Windows.Forms;


namespace MyLib2018.BasicClass
{
    public class DataGridViewControl<T>
    {
        private DataGridView dataGridView = null;
        public List<string> cols = new List<string>();
        public DataGridViewControl(DataGridView dgv)
        {
            dataGridView = dgv;
        }
        public delegate void UpdateData(T info,int index);
        public UpdateData Update2Dgv = null;
        public int flagIndex = 0;
        public void Add2Dgv(T info)
        {
            int row = dataGridView.Rows.Add();
            Update2Dgv?.Invoke(info, row);
        }

        /// <summary>
        /// Updates the first row whose key-column text equals indexStr; if the loop ends without a
        /// match, i equals the row count and a new row is appended instead.
        /// </summary>
        public void Show2DgvDeviceList(T info, string indexStr)
        {
            int rows = dataGridView.Rows.Count;
            int i = 0;
            for (i = 0; i < rows; i++)
            {
                if (dataGridView.Rows[i].Cells[cols[flagIndex]].Value.ToString() == indexStr)
                {
                    Update2Dgv(info, i);
                    break;
                }
            }
            if (i == rows)
                Add2Dgv(info);
        }
    }


}
