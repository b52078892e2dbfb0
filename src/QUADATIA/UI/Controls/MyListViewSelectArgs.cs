/*
 * Carries the current and previous row and column indexes of a list view selection change. Only
 * the constructors set them and the properties are read-only, so an instance never changes after
 * it is built.
 */
using System.Windows.Forms;

namespace QUADATIA.UI.Controls
{   
    public class MyListViewSelectArgs
    {

        private int _currentColumnIndex;
        private int _oldColumnIndex;
        private int _oldRowIndex;

        public int OldColumnIndex
        {
            get { return _oldColumnIndex; }
        }

        public int OldRowIndex
        {
            get { return _oldRowIndex; }
        }

        public int CurrentColumnIndex
        {
            
            get { return _currentColumnIndex; }
            
        }

        private int _currentRowIndex;

        public int CurrentRowIndex
        {
            get { return _currentRowIndex; }
     
        }
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public MyListViewSelectArgs()
        {
            // Each position starts at -1, so an empty instance names no real row or column.
            this._currentColumnIndex = -1;
            this._oldColumnIndex = -1;
            this._currentRowIndex = -1;
            this._oldRowIndex = -1;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public MyListViewSelectArgs(int cRindex,int cCindex,int oRindex,int oCindex)
        {
            // Arguments come as current row, current column, old row, old column; for example
            // (3,1,2,1) records a move from row 2 to row 3 in column 1.
            this._currentColumnIndex = cCindex;
            this._oldColumnIndex = oCindex;
            this._oldRowIndex = oRindex;
            this._currentRowIndex = cRindex;
        }
        /// <summary>
        /// 复制构造函数
        /// </summary>
        public MyListViewSelectArgs(MyListViewSelectArgs temp)
        {
            // A null temp throws NullReferenceException here.
            this._currentColumnIndex = temp._currentColumnIndex;
            this._oldColumnIndex = temp._oldColumnIndex;
            this._currentRowIndex = temp._currentRowIndex;
            this._oldRowIndex = temp._oldRowIndex;
        }

    }

   
}
