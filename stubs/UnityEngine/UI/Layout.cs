// Engine stand-in: UnityEngine.UI layout components, holding their settings; no layout is computed.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        /// <summary>
        /// Holds only minimums; Unity's also has preferred and flexible sizes.
        /// </summary>
        public float minWidth { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public enum Constraint
        {
            Flexible,
            FixedColumnCount,
            FixedRowCount
        }

        [SerializeField]
        internal Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField]
        internal int m_ConstraintCount = 2;

        public Vector2 cellSize
        {
            get { return m_CellSize; }
            set { m_CellSize = value; }
        }

        public int constraintCount
        {
            get { return m_ConstraintCount; }
            set { m_ConstraintCount = Mathf.Max(1, value); }
        }

        public Constraint constraint { get; set; }
    }

    public class CanvasScaler : UIBehaviour
    {
    }

    public class GraphicRaycaster : BaseRaycaster
    {
    }
}
