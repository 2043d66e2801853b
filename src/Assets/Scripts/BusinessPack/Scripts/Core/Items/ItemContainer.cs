/*
 * An empty type marked as the XML root element ItemCollection.
 */
using System.Xml.Serialization;
using Business;

namespace Business
{
    [XmlRoot("ItemCollection")]
    public class ItemContainer
    {
    }
}
