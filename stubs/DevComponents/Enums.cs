// Stand-in for the DotNetBar control suite: the enums that the project's code names.
using System;

namespace DevComponents.DotNetBar
{
    public enum eBackgroundImagePosition { Stretch, Center, Tile }
    [Flags] public enum eBorderSide { None = 0, Left = 1, Right = 2, Top = 4, Bottom = 8, All = 15 }
    public enum eBorderType { None, SingleLine, RaisedInner }
    public enum eButtonColor { Office2003, BlueWithBackground, OrangeWithBackground }
    public enum eButtonStyle { Default, ImageAndText }
    public enum eCheckBoxStyle { CheckBox, RadioButton }
    public enum eColorSchemePart { None, ItemText, PanelBackground, PanelBackground2, PanelBorder, PanelText }
    public enum eCornerType { Inherit, Square, Rounded }
    public enum eDockSide { None, Left, Right, Top, Bottom }
    public enum eDotNetBarStyle { OfficeXP, Office2010, VS2010, Metro, Office2016, StyleManagerControlled }
    public enum eGrabHandleStyle { None, Office2003, VerticalIcon }
    public enum eItemAlignment { Near, Center, Far }
    public enum eStyleBorderType { None, Solid }
    public enum eStyleTextAlignment { Near, Center, Far }
    public enum eSuperTabStyle { Office2007, Office2010BackstageBlue }
    public enum eTabLayoutType { FitContainer, FixedWithNavigationBox }
    public enum eTabStripAlignment { Top, Bottom, Left, Right }
    public enum eTabStripStyle { Flat, Metro, Office2007Document, OneNote, SimulatedTheme, VS2005FileTab, VS2010 }
    public enum eTaskDialogBackgroundColor { Default, Blue }
    [Flags] public enum eTaskDialogButton { None = 0, Ok = 1, Cancel = 2, Retry = 4, OkCancel = Ok | Cancel }
    public enum eTaskDialogIcon { None, Application, CircleError, Help, Lock, Warning }
    public enum eTaskDialogResult { None, Ok, Cancel, Retry }
    public enum eToastGlowColor { None }
    /// <summary>
    /// Only MiddleCenter is listed, while DotNetBar's eToastPosition names several places on the
    /// screen. The stub's toast ignores the value anyway.
    /// </summary>
    public enum eToastPosition { MiddleCenter }
    public enum eTooltipColor { Default, White }
}

namespace DevComponents.DotNetBar.Metro
{
    public enum eMetroTileColor { Default, Azure, Blueish, Green, Orange, Yellow }
}

namespace DevComponents.AdvTree
{
    public enum eExpandButtonType { Rectangle, Triangle }
    public enum eNodeExpandVisibility { Auto, Visible, Hidden }
}
