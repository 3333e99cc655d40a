/*
 * Adapts one SuperGrid cell to DotNetBar's SuperTooltip provider interface. The cell given to the
 * constructor supplies the rectangle the tooltip is placed against. The tooltip's show and hide
 * requests are passed on as the DisplayTooltip and HideTooltip events, so the owning code decides
 * what to display.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar;

namespace DalneTec
{
    /// <summary>
    /// Super tooltip provider for a grid cell
    /// </summary>
    public class GridSuperTooltipProvider : System.ComponentModel.Component, ISuperTooltipInfoProvider
    {

        // Internal member variables
        private GridCell m_Cell = null;

        #region Events

        // Events
        public event EventHandler DisplayTooltip;
        public event EventHandler HideTooltip;

        #endregion

        #region Private variables

        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructor
        /// <summary>
        /// The cell is kept for the component's lifetime; a null cell is accepted here but makes
        /// ComponentRectangle throw a NullReferenceException when read.
        /// </summary>
        public GridSuperTooltipProvider(GridCell cell)
            : base()
        {
            m_Cell = cell;

        }
        #endregion

        #region ISuperTooltipInfoProvider Members

        /// <summary>
        /// With no subscribers this does nothing; otherwise each handler receives this provider as
        /// sender and empty event arguments.
        /// </summary>
        public void Show()
        {
            if (DisplayTooltip != null)
                DisplayTooltip(this, new EventArgs());
        }

        public void Hide()
        {
            if (HideTooltip != null)
                HideTooltip(this, new EventArgs());
        }

        /// <summary>
        /// The cell's bounds are read on every access, so the rectangle follows the cell if it
        /// moves or resizes.
        /// </summary>
        public System.Drawing.Rectangle ComponentRectangle
        {
            get
            {
                return m_Cell.CellBounds;
            }
        }

        #endregion

        #region Interface implementation for IDisposable

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
