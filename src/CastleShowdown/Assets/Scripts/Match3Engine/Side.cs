/*
 * The four directions to a slot's neighbours.
 */
namespace Match3Engine
{
    public enum Side
    {
        Top,
        Right,
        Bottom,
        Left
    }
}
