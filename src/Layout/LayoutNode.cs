/*
 * Holds one window's saved layout: its name, whether it stays on top, a free-form parameter string
 * and its screen rectangle, plus two shared layout names.
 */
using System.Drawing;

namespace CALRIRIX.GeneralFunctionLibrary.Layout
{
    /// <summary>
    /// Being a struct, a LayoutNode is copied on assignment and when read from a collection, so
    /// setting a property on such a copy leaves the stored value unchanged.
    /// </summary>
    public struct LayoutNode
    {
        public static readonly string DEFAULT_LAYOUT_NAME = "Default";
        public static readonly string LAST_USED_LAYOUT_NAME = "Last used layout";

        string windowName;
        bool onTop;
        string parameters;

        Rectangle bounds;

        public LayoutNode(string name, bool onTop, string parameters, Rectangle bounds)
        {
            this.windowName = name;
            this.onTop = onTop;
            this.parameters = parameters;
            this.bounds = bounds;
        }

        public string WindowName
        {
            get { return windowName; }
            set { windowName = value; }
        }

        public bool OnTop
        {
            get { return onTop; }
            set { onTop = value; }
        }

        public string Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }

        public Rectangle Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }
    }
}
