/*
 * Attaches a display string to a field, such as an enum value; the constructor stores it and Text
 * returns it unchanged.
 */
using System;

namespace QuavaVex
{
    /// <summary>
    ///     枚举值的显示文字
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class DisplayTextAttribute : Attribute
    {
        public DisplayTextAttribute(string text)
        {
            Text = text;
        }

        /// <summary>
        ///     显示文字
        /// </summary>
        public string Text { get; }
    }
}
