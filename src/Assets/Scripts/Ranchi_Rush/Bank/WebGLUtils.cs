public static class WebGLUtils
{
    // Gives the page focus back after a payment dialog; only a WebGL build runs in a page, so elsewhere there is nothing to do.
    public static void AppFocus()
    {
    }
}
