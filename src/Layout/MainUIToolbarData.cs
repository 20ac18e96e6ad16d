using System.Drawing;

namespace CALRIRIX.GeneralFunctionLibrary.Layout
{
    /// <summary>
    /// One toolbar of the main window as a layout stores it.
    /// </summary>
    public class MainUIToolbarData
    {
        public string Name { get; set; }

        public bool Visible { get; set; }

        public Point Location { get; set; }
    }
}
