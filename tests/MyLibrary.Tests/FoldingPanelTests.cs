/*
 * Tests FoldingPanel through its public members and, where it must, through reflection: the header
 * is taken as the panel's first child control, and user input is imitated by invoking protected
 * handlers. The tests check that the header follows Title and changes colour with focus and
 * clicks, and that a mouse-down on the close icon raises Closed. They also check that Close
 * empties the panel, removing and disposing it when it has a base form while a panel without one
 * keeps its parent.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using MyLibrary.Controls;
using Xunit;

namespace MyLibrary.Tests
{
    public class FoldingPanelTests
    {
        // Raises a protected On... method, as Windows Forms does for a user's click.
        private static void Raise(Control control, string method, EventArgs e)
        {
            // GetMethod on Control finds the base virtual method, and Invoke dispatches virtually,
            // so any override in the panel or header runs.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { e });
        }

        [Fact]
        public void HeaderShowsTheTitle()
        {
            FoldingPanel panel = new FoldingPanel("Properties");
            Control header = panel.Controls[0];
            // Title is read by reflection, so the test needs no reference to the header's type.
            PropertyInfo title = header.GetType().GetProperty("Title");
            Assert.Equal("Properties", title.GetValue(header, null));
            // Drawing to an off-screen bitmap only has to finish without throwing; the pixels are
            // not checked.
            using (Bitmap bitmap = new Bitmap(200, 18))
                header.DrawToBitmap(bitmap, new Rectangle(0, 0, 200, 18));
            panel.Title = "Output";
            Assert.Equal("Output", title.GetValue(header, null));
        }

        [Fact]
        public void FocusAndClickColourTheHeader()
        {
            using (Form form = new Form())
            {
                FoldingPanel panel = new FoldingPanel("Properties", form);
                TextBox inside = new TextBox();
                TextBox outside = new TextBox();
                panel.Controls.Add(inside);
                form.Controls.Add(panel);
                form.Controls.Add(outside);
                // Focus only takes effect on a shown, created control, so the form must be visible
                // first.
                form.Show();
                Control header = panel.Controls[0];

                inside.Focus();
                Assert.Equal(SystemColors.ActiveCaption, header.BackColor);
                outside.Focus();
                Assert.Equal(SystemColors.ControlLight, header.BackColor);
                // A click on the panel makes the header active again, just as focusing the inner
                // box did.
                Raise(panel, "OnClick", EventArgs.Empty);
                Assert.Equal(SystemColors.ActiveCaption, header.BackColor);
            }
        }

        [Fact]
        public void MouseDownOnTheCloseIconRaisesClosedAndKeepsThePanel()
        {
            using (Form form = new Form())
            {
                FoldingPanel panel = new FoldingPanel("Properties", form);
                panel.Width = 200;
                panel.Controls.Add(new TextBox());
                form.Controls.Add(panel);
                int closed = 0;
                panel.Closed += delegate { closed++; };
                Control header = panel.Controls[0];

                // The icon is 13x13, 3 pixels in from the right and bottom: x 184 to 196, y 2 to 14.
                Raise(header, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 197, 2, 0));
                // Column 197 lies just past the icon, so no Closed yet; 184, tried next, is the
                // icon's first column and does count.
                Assert.Equal(0, closed);
                Raise(header, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 184, 2, 0));
                Assert.Equal(1, closed);
                // Raising Closed alone neither detaches the panel nor drops its header and text
                // box.
                Assert.Same(form, panel.Parent);
                Assert.Equal(2, panel.Controls.Count);
            }
        }

        [Fact]
        public void CloseEmptiesThePanelAndTakesItOffItsBaseForm()
        {
            using (Form form = new Form())
            {
                FoldingPanel withForm = new FoldingPanel("Properties", form);
                FoldingPanel alone = new FoldingPanel("Output");
                form.Controls.Add(withForm);
                form.Controls.Add(alone);
                int closed = 0;
                withForm.Closed += delegate { closed++; };
                alone.Closed += delegate { closed++; };

                withForm.Close();
                alone.Close();
                Assert.Equal(2, closed);
                Assert.Empty(withForm.Controls);
                // Only the panel given a base form is disposed and taken off the form; the other
                // is emptied but stays, so one control is left.
                Assert.True(withForm.IsDisposed);
                Assert.Empty(alone.Controls);
                Assert.Same(form, alone.Parent);
                Assert.Single(form.Controls);
            }
        }

        [Fact]
        public void CreatedIsRaisedWhenTheControlIsCreated()
        {
            using (Form form = new Form())
            {
                FoldingPanel panel = new FoldingPanel("Properties");
                int created = 0;
                panel.Created += delegate { created++; };
                form.Controls.Add(panel);
                form.Show();
                Assert.Equal(1, created);
            }
        }
    }
}
