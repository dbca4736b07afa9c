/*
 * Tests the library's version string and the corner drop-down editor without showing any window.
 * EditorService acts as both the service provider and the editor service. Its DropDownControl
 * plays the user by setting one corner's check box to a chosen state, which the editor reads back
 * once the call returns.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Xunit;

namespace QuavaVex.Tests
{
    public class UITests
    {
        [Fact]
        public void VersionIsTheAssemblyVersionAndTheLibraryName()
        {
            // Expects the assembly version, then a space and the library name.
            Assert.Equal(typeof(UIGlobal).Assembly.GetName().Version + " QuavaVex", UIGlobal.Version);
        }

        [Fact]
        public void RadiusSidesEditorSetsTheCornersTickedInItsDropDown()
        {
            var editor = new UIRadiusSidesEditor();
            Assert.Equal(UITypeEditorEditStyle.DropDown, editor.GetEditStyle(null));

            // Starting from All and unticking RightTop leaves the other three corners.
            var cleared = editor.EditValue(null, new EditorService(UICornerRadiusSides.RightTop, false), UICornerRadiusSides.All);
            Assert.Equal(UICornerRadiusSides.LeftTop | UICornerRadiusSides.RightBottom | UICornerRadiusSides.LeftBottom, cleared);

            var ticked = editor.EditValue(null, new EditorService(UICornerRadiusSides.LeftBottom, true), UICornerRadiusSides.None);
            Assert.Equal(UICornerRadiusSides.LeftBottom, ticked);

            // A null provider yields no editor service, so the input comes back unchanged.
            Assert.Equal(UICornerRadiusSides.RightTop, editor.EditValue(null, null, UICornerRadiusSides.RightTop));
        }

        private class EditorService : IServiceProvider, IWindowsFormsEditorService
        {
            private readonly UICornerRadiusSides side;
            private readonly bool check;

            public EditorService(UICornerRadiusSides side, bool check)
            {
                this.side = side;
                this.check = check;
            }

            public object GetService(Type serviceType)
            {
                // Answers only for the editor service type, which is what EditValue asks for.
                return serviceType == typeof(IWindowsFormsEditorService) ? this : null;
            }

            public void DropDownControl(Control control)
            {
                var list = (CheckedListBox)control;
                // Finds the corner by value, because the editor adds the enum values themselves as
                // list items.
                list.SetItemChecked(list.Items.IndexOf(side), check);
            }

            public void CloseDropDown()
            {
            }

            public DialogResult ShowDialog(Form dialog)
            {
                return DialogResult.None;
            }
        }
    }
}
