/*
 * Kinds of match-3 matching; Normal is another name for Default.
 */
namespace Match3Engine
{
    public enum Match3Type
    {
        Default,
        Normal = Default,
        Area,
        Safe
    }
}
