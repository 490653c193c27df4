// Stand-in for the Loop Scroll Rect asset's vertical list: one cell from the prefab per item, filled through the cell's ScrollCellContent message (no pooling, no layout).
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class LoopVerticalScrollRect : MonoBehaviour
    {
        /// <summary>The cell prefab; its components receive ScrollCellContent(item).</summary>
        public GameObject prefab;

        public int totalCount;

        public object[] objectsToFill;

        private readonly List<GameObject> _cells = new List<GameObject>();

        /// <summary>The cell the list was last asked to scroll to.</summary>
        public int ScrollTargetIndex { get; private set; }

        /// <summary>
        /// Rebuilds the cells, as children of the list, for the items from offset to totalCount.
        /// </summary>
        public void RefillCells(int offset = 0)
        {
            RemoveCells();

            for (var i = offset; i < totalCount; i++)
            {
                var cell = Instantiate(prefab, transform);
                cell.SetActive(true);
                cell.SendMessage("ScrollCellContent", objectsToFill[i]);
                _cells.Add(cell);
            }
        }

        /// <summary>
        /// Removes the cells and forgets the items.
        /// </summary>
        public void ClearCells()
        {
            RemoveCells();

            totalCount = 0;
            objectsToFill = null;
        }

        public void SrollToCell(int index, float speed)
        {
            ScrollTargetIndex = index;
        }

        private void RemoveCells()
        {
            foreach (var cell in _cells)
            {
                Destroy(cell);
            }

            _cells.Clear();
        }
    }
}
