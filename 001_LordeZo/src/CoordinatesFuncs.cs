/*
 * Converts between Point and TableLayoutPanelCellPosition, with X as the column and Y as the row.
 * It also shifts a cell's row or column when rows or columns are inserted or deleted. Because
 * TableLayoutPanelCellPosition is a struct, each method works on a copy and returns the new value.
 */
using System.Drawing;
using System.Windows.Forms;

namespace LordeZo
{
    // pad compatible
    public class CoordinatesFuncs
    {
        // min is 0,0
        public static Point TableLayoutPanelCellPosition_to_Point(TableLayoutPanelCellPosition cellPos)
        {
            Point pt = new Point();
            pt.X = cellPos.Column;
            pt.Y = cellPos.Row;
            return pt;
        }
        public static TableLayoutPanelCellPosition Point_to_TableLayoutPanelCellPosition(Point cellPos)
        {
            TableLayoutPanelCellPosition res = new TableLayoutPanelCellPosition(cellPos.X, cellPos.Y);
            return res;
        }

        // this is for when we want to add or remove row,cols so makes sure panel underneath isn't offset
        public static TableLayoutPanelCellPosition IncrementOrDecrementCell_RowOrColumn_ifAtGivenPosOrOnwards(
            TableLayoutPanelCellPosition cell,
            int targetColumnOrRow,
            INSERT_DELETE_TYPE insertDeleteType,
            int maxPossColumn,
            int maxPossRow)
        {
            // Cells at or beyond the max index are returned unchanged, and the others at or after
            // the target move by one. For insertRow with target 2 and maxPossRow 5, row 3 becomes
            // 4 while rows 1 and 5 stay. For deleteRow with the same values, row 2 becomes 1 and
            // row 4 becomes 3. Any other enum value returns the cell as given.
            if (insertDeleteType == INSERT_DELETE_TYPE.insertRow)
            {
                if (cell.Row >= maxPossRow)
                    return cell; // add next panel here

                if (cell.Row >= targetColumnOrRow)
                    cell.Row++;
            }
            else if (insertDeleteType == INSERT_DELETE_TYPE.insertColumn)
            {
                if (cell.Column >= maxPossColumn)
                    return cell; // add next panel here

                if (cell.Column >= targetColumnOrRow)
                    cell.Column++;
            }
            else if (insertDeleteType == INSERT_DELETE_TYPE.deleteRow)
            {
                if (cell.Row >= maxPossRow)
                    return cell; // add next panel here

                if (cell.Row >= targetColumnOrRow)
                    cell.Row--;
            }
            else if (insertDeleteType == INSERT_DELETE_TYPE.deleteColumn)
            {
                if (cell.Column >= maxPossColumn)
                    return cell; // add next panel here

                if (cell.Column >= targetColumnOrRow)
                    cell.Column--;
            }

            return cell;
        }
    }
}
