/*
 * An empty class with no members of its own.
 */
namespace Match3Engine
{
    public class FieldTarget
    {
    }
}
