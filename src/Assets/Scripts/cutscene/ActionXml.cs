/*
 * Walks the elements under an XML subtree and passes each name, with the value of the node right
 * after its start tag, to a callback.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    // Reads the <name>value</name> children of an action or condition element, as the first actions read them.
    internal static class ActionXml
    {
        public static bool Read(XmlReader subtree, Action<string, string> setValue)
        {
            var name = string.Empty;
            var value = string.Empty;
            try
            {
                subtree.MoveToContent();
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    name = subtree.Name;
                    // Steps onto the element's text node; for <enable>true</enable> the callback
                    // gets ("enable", "true").
                    subtree.Read();
                    value = subtree.Value;
                    setValue(name, value);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions from the reader or the callback are logged with the last name and
                // value read, and Read returns false.
                Debug.LogError(ex.Message);
                Debug.LogErrorFormat("{0} {1}", name, value);
            }
            return false;
        }
    }
}
