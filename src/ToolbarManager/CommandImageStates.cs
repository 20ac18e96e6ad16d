namespace CALRIRIX.GeneralFunctionLibrary.ToolbarManager
{
    /// <summary>
    /// Four command image states; Normal is the enum's default value.
    /// </summary>
    public enum CommandImageStates
    {
        Normal,
        Disabled,
        Highlighted,
        Pressed
    }
}
