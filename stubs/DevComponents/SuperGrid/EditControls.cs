// Stand-in for the DotNetBar control suite: the SuperGrid cell editors. A column creates its
// editor from EditorType; the grid lays it over the cell being edited and reads EditorValue back.
using System;
using System.Globalization;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.SuperGrid
{
    /// <summary>An editor the grid can place over a cell: it takes and gives the cell value.</summary>
    public interface IGridCellEditControl
    {
        object EditorValue { get; set; }
    }

    public class GridTextBoxXEditControl : TextBox, IGridCellEditControl
    {
        public object EditorValue { get { return Text; } set { Text = Convert.ToString(value); } }
    }

    public class GridTextBoxDropDownEditControl : GridTextBoxXEditControl { }

    public class GridIpAddressInputEditControl : GridTextBoxXEditControl { }

    public class GridComboBoxExEditControl : ComboBox, IGridCellEditControl
    {
        public object EditorValue
        {
            get { return SelectedItem != null && Convert.ToString(SelectedItem) == Text ? SelectedItem : Text; }
            set
            {
                string text = Convert.ToString(value);
                int index = FindStringExact(text);
                if (index >= 0)
                    SelectedIndex = index;
                else
                {
                    SelectedIndex = -1;
                    Text = text;
                }
            }
        }
    }

    public class GridComboTreeEditControl : GridComboBoxExEditControl { }

    public class GridIntegerInputEditControl : NumericUpDown, IGridCellEditControl
    {
        public GridIntegerInputEditControl()
        {
            Minimum = int.MinValue;
            Maximum = int.MaxValue;
        }

        public object EditorValue
        {
            get { return (int)Value; }
            set
            {
                int number;
                int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out number);
                Value = number;
            }
        }
    }

    public class GridDateTimePickerEditControl : DateTimePicker, IGridCellEditControl
    {
        public GridDateTimePickerEditControl()
        {
            Format = DateTimePickerFormat.Custom;
            CustomFormat = "yyyy-MM-dd HH:mm";
        }

        public object EditorValue
        {
            get { return Value; }
            set
            {
                DateTime date;
                if (value is DateTime)
                    Value = (DateTime)value;
                else if (DateTime.TryParse(Convert.ToString(value), out date))
                    Value = date;
            }
        }
    }

    public class GridDateTimeInputEditControl : GridDateTimePickerEditControl { }

    /// <summary>Check editors: the grid toggles the cell on click instead of laying this over it.</summary>
    public class GridCheckBoxXEditControl : CheckBox, IGridCellEditControl
    {
        public object EditorValue { get { return Checked; } set { Checked = GridCell.IsTrue(value); } }
    }

    public class GridSwitchButtonEditControl : GridCheckBoxXEditControl { }

    /// <summary>Label editors only show the value: their cells are read-only.</summary>
    public class GridLabelEditControl : Label, IGridCellEditControl
    {
        public object EditorValue { get { return Text; } set { Text = Convert.ToString(value); } }
    }

    public class GridLabelXEditControl : GridLabelEditControl { }
}
