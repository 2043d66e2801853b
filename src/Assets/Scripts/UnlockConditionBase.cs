/*
 * Contract for unlock conditions: load from XML, then test whether met.
 */
using System.Xml;

public abstract class UnlockConditionBase
{
    public abstract bool IsFullfilled();

    public abstract bool ReadXml(XmlReader subtree);
}
