/*
 * Lets a property grid edit a UICornerRadiusSides value through a drop-down list of check boxes,
 * one per corner. GetEditStyle requests the drop-down style. EditValue pre-ticks the corners
 * already set, blocks while the editor service shows the list, and then rebuilds the value from
 * whatever is ticked when the call returns.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace QuavaVex
{
    /// <summary>
    ///     圆角边的下拉编辑器
    /// </summary>
    public class UIRadiusSidesEditor : UITypeEditor
    {
        /// <summary>
        /// Only these four corners are offered, so flags of the incoming value outside them are not
        /// carried into the result.
        /// </summary>
        private static readonly UICornerRadiusSides[] Sides =
        {
            UICornerRadiusSides.LeftTop, UICornerRadiusSides.RightTop,
            UICornerRadiusSides.RightBottom, UICornerRadiusSides.LeftBottom
        };

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var service = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            // With no editor service, for example a null provider, the incoming value is returned
            // as it is.
            if (service == null)
            {
                return value;
            }

            var sides = (UICornerRadiusSides)value;
            using (var list = new CheckedListBox { CheckOnClick = true, BorderStyle = BorderStyle.None, Height = 70 })
            {
                foreach (var side in Sides)
                {
                    list.Items.Add(side, sides.HasFlag(side));
                }

                service.DropDownControl(list);
                // Starts from None, so unticking every corner yields None.
                var result = UICornerRadiusSides.None;
                foreach (UICornerRadiusSides side in list.CheckedItems)
                {
                    result |= side;
                }

                return result;
            }
        }
    }
}
