using System;
using System.Windows.Forms;
using ColorPickerLib;

namespace ColorPickerExample
{
    /// <summary>
    /// Opens the Lab colour cloud on the library's built-in colours, and beside it the paged colour book on the
    /// built-in Munsell chips.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            var cloud = new ColorPickerCloud { Dock = DockStyle.Fill };
            var book = new ColorPickerPaged { Dock = DockStyle.Fill };
            var split = new SplitContainer { Dock = DockStyle.Fill };
            split.Panel1.Controls.Add(cloud);
            split.Panel2.Controls.Add(book);
            var form = new Form { Text = "ColorPickerLib example", Width = 900, Height = 500 };
            form.Controls.Add(split);
            split.SplitterDistance = split.Width / 2;
            form.Load += delegate
            {
                cloud.SetColorList(new ColorTable().ColorList);
                book.SetColorList(ColorTable.MunsellColorTable);
                cloud.SelectedIndexChanged += delegate { Console.WriteLine(cloud.SelectedColor.Name); };
                book.SelectedIndexChanged += delegate { Console.WriteLine(book.SelectedColor.Name); };
            };
            Application.Run(form);
        }
    }
}
