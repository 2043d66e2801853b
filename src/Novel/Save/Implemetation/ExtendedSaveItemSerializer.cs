/*
 * Builds the member table of BaseSaveItemSerializer automatically from ExtendedDataMemberAttribute
 * markings on T's properties and fields. The scan runs once, in the constructor, so every instance
 * handles the same set of members from construction onward.
 */
using System.Reflection;

public class ExtendedSaveItemSerializer<T> : BaseSaveItemSerializer <T> where T : new ()
{
    public ExtendedSaveItemSerializer()
    {
        var opt = GetPropertySearchOptions();
        // Properties are scanned first and then fields, both with the base class search options,
        // so only members declared on T itself are considered.
        foreach (var pro in typeof(T).GetProperties(opt))
        {
            var attrs = pro.GetCustomAttributes(typeof (ExtendedDataMemberAttribute), true);
            // Only a member carrying exactly one ExtendedDataMemberAttribute is registered, under
            // the attribute's name. If two members use the same name, AddDataMember throws and the
            // constructor fails.
            if (attrs.Length == 1)
            {
                var info = pro;
                var attr = attrs[0] as ExtendedDataMemberAttribute;
                var name = attr.name;
                // When the attribute leaves type null, the member's declared type is used, and the
                // deserialize type in turn defaults to that type. For example, with both left null
                // on an int property, all three types passed on are int.
                var type = attr.type ?? info.PropertyType;
                var overrideDeserializeType = attr.overrideDeserializeType ?? type;
                var option = attr.options;
                
                this.AddDataMember(name,
                    new ExtendedDataMemberSerializer<T>(x => info.GetValue(x, null),
                        (x, y) => info.SetValue(x, y, null),
                        info.PropertyType,
                        type,
                        overrideDeserializeType,
                        option)
                    );
            }
        }

        foreach (var pro in typeof(T).GetFields(opt))
        {
            var attrs = pro.GetCustomAttributes(typeof (ExtendedDataMemberAttribute), true);
            if (attrs.Length == 1)
            {
                var info = pro;
                var attr = attrs[0] as ExtendedDataMemberAttribute;
                var name = attr.name;
                var type = attr.type ?? info.FieldType;
                var overrideDeserializeType = attr.overrideDeserializeType ?? type;
                var option = attr.options;

                this.AddDataMember(name,
                    new ExtendedDataMemberSerializer<T>(x => info.GetValue(x),
                        (x, y) => info.SetValue(x, y),
                        info.FieldType,
                        type,
                        overrideDeserializeType,
                        option)
                    );
            }
        }
    }
}
