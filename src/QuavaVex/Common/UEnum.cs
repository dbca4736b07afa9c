/*
 * Declares the option sets used across the library for controls, logging, shortcuts and
 * serial-port data; every member has an explicit value, and only the corner-sides set is marked to
 * combine as bit flags.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;

namespace QuavaVex
{
    public enum BackDialogStyle
    {
        None = 0,
        FadedScreen = 1,
        FadedApplication = 2,
    }

    public enum FastBitmapLockFormat
    {
        Format32bppRgb = 139273,
        Format32bppPArgb = 925707,
        Format32bppArgb = 2498570,
    }

    public enum ImageFont
    {
        FontAwesome = 0,
        Elegant = 1,
    }

    /// <summary>
    /// Values rise with severity, so comparing them numerically orders the levels; ALL at
    /// int.MinValue lies below every other level and OFF at int.MaxValue above. DisplayText
    /// supplies each level's shown text, here equal to its member name.
    /// </summary>
    public enum LogLevel
    {
        [DisplayText("ALL")]
        ALL = int.MinValue,

        [DisplayText("DEBUG")]
        DEBUG = 30000,

        [DisplayText("INFO")]
        INFO = 40000,

        [DisplayText("WARN")]
        WARN = 60000,

        [DisplayText("ERROR")]
        ERROR = 70000,

        [DisplayText("FATAL")]
        FATAL = 110000,

        [DisplayText("OFF")]
        OFF = int.MaxValue,
    }

    public enum MouseButton
    {
        Left = 2,
        Right = 8,
        Middle = 32,
    }

    public enum SerialPortDataType
    {
        String = 0,
        Bytes = 1,
    }

    public enum StandardShortcut
    {
        Copy = 0,
        Cut = 1,
        Paste = 2,
        SelectAll = 3,
        Save = 4,
        Open = 5,
        New = 6,
        Close = 7,
        Print = 8,
    }

    /// <summary>
    /// Flags lets sides combine with bitwise OR: LeftTop 1, RightTop 2, RightBottom 4 and
    /// LeftBottom 8 each hold one bit, so LeftTop | RightTop is 3 and All, 15, sets every bit while
    /// None, 0, clears them. The Editor attribute makes design-time property grids edit it with
    /// UIRadiusSidesEditor.
    /// </summary>
    [Flags]
    [Editor(typeof(UIRadiusSidesEditor), typeof(UITypeEditor))]
    [ComVisible(true)]
    public enum UICornerRadiusSides
    {
        All = 15,
        LeftBottom = 8,
        LeftTop = 1,
        RightBottom = 4,
        RightTop = 2,
        None = 0,
    }

    public enum UIDropDownStyle
    {
        DropDown = 0,
        DropDownList = 1,
    }

    public enum UIDropItemPos
    {
        Top = 0,
        Bottom = 1,
    }

    public enum UIGridColumnSizeMode
    {
        Fill = 0,
        Fixed = 1,
    }

    public enum UIGridColumnType
    {
        Label = 0,
        Button = 1,
        CheckBox = 2,
        Combobox = 3,
        Image = 4,
        LinkLabel = 5,
        TextBox = 6,
        IntTextBox = 7,
        DoubleTextBox = 8,
    }

    public enum UIGridRowState
    {
        None = 0,
        Info = 1,
        Success = 2,
        Warning = 3,
        Error = 4,
    }

    public enum UILightState
    {
        On = 0,
        Off = 1,
        Blink = 2,
    }

    public enum UIMenuStyle
    {
        [DisplayText("Custom")]
        Custom = 0,

        [DisplayText("Black")]
        Black = 1,

        [DisplayText("White")]
        White = 2,
    }

    public enum UINotifierType
    {
        INFO = 0,
        WARNING = 1,
        ERROR = 2,
        OK = 3,
    }

    public enum UIShape
    {
        Circle = 0,
        Square = 1,
    }
}
