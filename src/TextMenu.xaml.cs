/*
 * A WPF window whose rich text box, named text, is edited through handlers that each act on the
 * current selection. Font and colour come from Windows Forms dialogs, and their results are
 * converted to WPF values before being applied. Closing only hides the window, so the same
 * instance and its text last until the application ends.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Throughline
{
    public partial class TextMenu : System.Windows.Window
    {
        public TextMenu()
        {
            // Required to initialize variables
            try{
                InitializeComponent();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                if (e.InnerException != null)
                    MessageBox.Show(e.InnerException.Message);
            }
            text.Focus();
            // Selecting everything lets the starting size of 14 and left alignment apply to the
            // whole document.
            text.SelectAll();
            text.Selection.ApplyPropertyValue(RichTextBox.FontSizeProperty, "14");
            text.Selection.ApplyPropertyValue(TextBlock.TextAlignmentProperty, "Left");
            text.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close and hiding keeps the window object and its content, so it can
            // be shown again.
            e.Cancel = true;
            this.Visibility = Visibility.Hidden;
        }

        private void Font_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FontDialog f = new System.Windows.Forms.FontDialog();
            // When the selection spans mixed fonts or sizes, the value returned is not a single
            // font or number, so the read fails and the dialog opens on its default font.
            try
            {
                // The WPF family's Source name and the parsed size build the GDI font that the
                // dialog opens on.
                f.Font = new System.Drawing.Font(new System.Drawing.FontFamily(((FontFamily)text.Selection.GetPropertyValue(RichTextBox.FontFamilyProperty)).Source), float.Parse(text.Selection.GetPropertyValue(RichTextBox.FontSizeProperty).ToString()));
            }
            catch
            {
            }
            if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // All earlier formatting on the selection is cleared first, including any colour
                // set by Color_Click, so only the dialog's choices remain.
                text.Selection.ClearAllProperties();
                text.Selection.ApplyPropertyValue(RichTextBox.FontFamilyProperty, new FontFamily(f.Font.FontFamily.Name));
                text.Selection.ApplyPropertyValue(RichTextBox.FontSizeProperty, f.Font.Size.ToString());
                if (f.Font.Italic)
                    text.Selection.ApplyPropertyValue(RichTextBox.FontStyleProperty, FontStyles.Italic);
                else
                    text.Selection.ApplyPropertyValue(RichTextBox.FontStyleProperty, FontStyles.Normal);
                // The bold flag maps to the two weights Bold and Normal only.
                if (f.Font.Bold)
                    text.Selection.ApplyPropertyValue(RichTextBox.FontWeightProperty, "Bold");
                else
                    text.Selection.ApplyPropertyValue(RichTextBox.FontWeightProperty, "Normal");
                // Strikeout and underline both set the same TextDecorations property, so they are
                // gathered into one collection and applied together.
                TextDecorationCollection decorations = new TextDecorationCollection();
                if (f.Font.Strikeout)
                    decorations.Add(TextDecorations.Strikethrough);
                if (f.Font.Underline)
                    decorations.Add(TextDecorations.Underline);
                // An empty collection, when neither flag is set, removes any existing underline or
                // strikethrough.
                text.Selection.ApplyPropertyValue(Inline.TextDecorationsProperty, decorations);
            }

            text.Focus();
        }

        private void Color_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.ColorDialog f = new System.Windows.Forms.ColorDialog();
            if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Each GDI colour channel is copied into a WPF Color, so a pick of A=255, R=255,
                // G=0, B=0 becomes opaque red.
                text.Selection.ApplyPropertyValue(RichTextBox.ForegroundProperty, new SolidColorBrush(Color.FromArgb(f.Color.A, f.Color.R, f.Color.G, f.Color.B)));
            }
            text.Focus();
        }

        /// <summary>
        /// These five handlers forward to the RichTextBox's own undo stack and clipboard
        /// operations.
        /// </summary>
        private void undo(object sender, RoutedEventArgs e)
        {
            text.Undo();
        }

        private void redo(object sender, RoutedEventArgs e)
        {
            text.Redo();
        }

        private void cut(object sender, RoutedEventArgs e)
        {
            text.Cut();
        }

        private void copy(object sender, RoutedEventArgs e)
        {
            text.Copy();
        }

        private void paste(object sender, RoutedEventArgs e)
        {
            text.Paste();
        }

        private void left(object sender, RoutedEventArgs e)
        {
            // The value -1 marks a failed read. A selection with mixed sizes does not return a
            // double, so the cast throws, size stays -1 and no size is reapplied.
            double size = -1;
            try
            {
                size = (double)text.Selection.GetPropertyValue(RichTextBox.FontSizeProperty);
            }
            catch
            {
            }
            // The size read before the alignment is applied again after it.
            text.Selection.ApplyPropertyValue(TextBlock.TextAlignmentProperty, "Left");
            if (size != -1)
                text.Selection.ApplyPropertyValue(RichTextBox.FontSizeProperty, size);
        }

        /// <summary>
        /// Same steps as left, but with centre alignment.
        /// </summary>
        private void center(object sender, RoutedEventArgs e)
        {
            double size = -1;
            try
            {
                size = (double)text.Selection.GetPropertyValue(RichTextBox.FontSizeProperty);
            }
            catch
            {
            }
            text.Selection.ApplyPropertyValue(TextBlock.TextAlignmentProperty, "Center");
            if (size != -1)
                text.Selection.ApplyPropertyValue(RichTextBox.FontSizeProperty, size);
        }

        /// <summary>
        /// Same steps as left, but with right alignment.
        /// </summary>
        private void right(object sender, RoutedEventArgs e)
        {
            double size = -1;
            try
            {
                size = (double)text.Selection.GetPropertyValue(RichTextBox.FontSizeProperty);
            }
            catch
            {
            }
            text.Selection.ApplyPropertyValue(TextBlock.TextAlignmentProperty, "Right");
            if (size != -1)
                text.Selection.ApplyPropertyValue(RichTextBox.FontSizeProperty, size);
        }
        private void text_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
