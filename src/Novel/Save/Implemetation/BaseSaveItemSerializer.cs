/*
 * Reads and writes objects of type T as JSON objects for the GameDevWare serializer by sending
 * each member name to a per-member serializer held in a name-keyed table. Subclasses fill that
 * table in one of two ways: through AddDataMember with the Create...DMS helpers, which wrap
 * reflected property getters and setters, or through the attribute scan in
 * ExtendedSaveItemSerializer. Deserialize builds a fresh T and lets each registered member
 * serializer read its value into it. Serialize writes members from the same table, so only members
 * registered before a call take part in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameDevWare.Serialization;

public abstract class BaseSaveItemSerializer <T> : TypeSerializer where T : new()
{
    /// <summary>
    /// Receives the values of JSON members that have no registered entry. Its getter yields null,
    /// its setter discards what it gets and its declared type is object, so an unknown key reaches
    /// a member that stores nothing into the item instead of raising an error.
    /// </summary>
    private readonly DataMemberSerializer <T>                     _dummyDataMemberInfo = new DataMemberSerializer <T>(
                                                                                                                      x => null,
                                                                                                                      (x, y) =>
                                                                                                                      {
                                                                                                                      },
                                                                                                                      typeof (object
                                                                                                                             ));

    /// <summary>
    /// Keyed by the JSON member name; Serialize walks this table in its enumeration order to write
    /// the members.
    /// </summary>
    private readonly Dictionary <string, DataMemberSerializer <T>> _dataMembersInfo = new Dictionary <string, DataMemberSerializer <T>>();

    /// <summary>
    /// Dictionary.Add throws ArgumentException on a key that is already present, so each JSON name
    /// can be registered only once per serializer instance.
    /// </summary>
    protected void AddDataMember(string s, DataMemberSerializer <T> dm)
    {
        this._dataMembersInfo.Add(s, dm);
    }

    /// <summary>
    /// Looks the property up once with GetPropertySearchOptions and captures the PropertyInfo in
    /// both closures. A name that T itself does not declare makes GetProperty return null here, and
    /// that only shows up as a NullReferenceException when the getter or setter first runs. The
    /// other Create...DMS helpers follow the same pattern with a different member serializer type.
    /// </summary>
    protected IntDataMemberSerializer <T> CreateIntDMS(string propertyName)
    {
        Type         t   = typeof (T);
        PropertyInfo pro = t.GetProperty(propertyName, this.GetPropertySearchOptions());
        return
            new IntDataMemberSerializer <T>(x => pro.GetValue(x, null),
                                            (x, y) => pro.SetValue(x, y, null)
                                           );
    }

    protected BoolDataMemberSerializer <T> CreateBoolDMS(string propertyName)
    {
        Type         t   = typeof (T);
        PropertyInfo pro = t.GetProperty(propertyName, this.GetPropertySearchOptions());
        return
            new BoolDataMemberSerializer <T>(x => pro.GetValue(x, null),
                                             (x, y) => pro.SetValue(x, y, null)
                                            );
    }

    protected StringDataMemberSerializer <T> CreateStringDMS(string propertyName)
    {
        Type         t   = typeof (T);
        PropertyInfo pro = t.GetProperty(propertyName, this.GetPropertySearchOptions());
        return
            new StringDataMemberSerializer <T>(x => pro.GetValue(x, null),
                                               (x, y) => pro.SetValue(x, y, null)
                                              );
    }

    protected FloatDataMemberSerializer <T> CreateFloatDMS(string propertyName)
    {
        Type         t   = typeof (T);
        PropertyInfo pro = t.GetProperty(propertyName, this.GetPropertySearchOptions());
        return
            new FloatDataMemberSerializer <T>(x => pro.GetValue(x, null),
                                              (x, y) => pro.SetValue(x, y, null)
                                             );
    }


    protected LongDataMemberSerializer <T> CreateLongDMS(string propertyName)
    {
        Type         t   = typeof (T);
        PropertyInfo pro = t.GetProperty(propertyName, this.GetPropertySearchOptions());
        return
            new LongDataMemberSerializer <T>(x => pro.GetValue(x, null),
                                             (x, y) => pro.SetValue(x, y, null)
                                            );
    }

    /// <summary>
    /// Unlike the typed helpers, this one passes the caller's Type to the member serializer, so the
    /// caller chooses the type the value is read and written as.
    /// </summary>
    protected DataMemberSerializer <T> CreateGeneralDMS(string propertyName, Type type)
    {
        Type         t   = typeof (T);
        PropertyInfo pro = t.GetProperty(propertyName, this.GetPropertySearchOptions());
        return
            new DataMemberSerializer <T>(x => pro.GetValue(x, null),
                                         (x, y) => pro.SetValue(x, y, null),
                                         type
                                        );
    }

    #region Implementation of TypeSerializer

    public override Type SerializedType
    {
        get { return typeof (T); }
    }

    /// <summary>
    /// Deserialize serialized data.
    /// This method can invoked by calling IJsonReader.Deserialize.
    /// </summary>
    /// <param name="reader">Instance of IJsonReader to be used as source of serialized data.</param>
    /// <returns>Deserialized object.</returns>
    public override object Deserialize(IJsonReader reader)
    {
        // The item is created before the null check, so a JSON null yields a default-constructed T
        // rather than null; subclasses that want null back must test the token before calling this
        // method.
        var item = new T();

        if (reader.Token == JsonToken.Null)
        {
            return item;
        }

        reader.ReadObjectBegin(false);

        // Each NextToken moves to the next member name or to the end of the object; any other
        // token at that position is rejected just below.
        while (reader.NextToken() && reader.Token != JsonToken.EndOfObject)
        {
            if (reader.Token != JsonToken.Member)
                throw JsonSerializationException.UnexpectedToken(reader, JsonToken.Member);

            string prop = reader.Value.AsString;

            // Advances from the member name to its value, because the member serializers read from
            // the current token.
            reader.NextToken();

            // A name missing from the table is handed to the dummy serializer, so extra keys in
            // the data do not fail the load; only a non-member token throws.
            if (_dataMembersInfo.ContainsKey(prop))
                this._dataMembersInfo[prop].Deserialize(item, reader);
            else
                this._dummyDataMemberInfo.Deserialize(item, reader);
        }

        reader.ReadObjectEnd(false);

        return item;
    }

    /// <summary>
    /// Serialize object to the another object or stream with a custom format using IJsonWriter.
    /// This method can invoked by calling IJsonWriter.Serialize and passing value.
    /// </summary>
    /// <param name="writer">Instance of IJsonWriter to serialize to.</param>
    /// <param name="value">Value to serialize.</param>
    public override void Serialize(IJsonWriter writer, object value)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        // A null value is rejected here, although Deserialize accepts a JSON null.
        if (value == null)
            throw new ArgumentNullException("value");

        // The count excludes members whose IgnoreSerialization returns true for this value and is
        // passed to WriteObjectBegin as the object's member count. The loop below still calls
        // Serialize on every entry, including those left out of the count.
        var count = this._dataMembersInfo
                        .Count(x => !x.Value.IgnoreSerialization((T) value));

        writer.WriteObjectBegin(count);
        foreach (var kvr in this._dataMembersInfo)
        {
            var key = kvr.Key;
            var dm  = kvr.Value;
            dm.Serialize((T) value, key, writer);
        }

        writer.WriteObjectEnd();
    }

    /// <summary>
    /// DeclaredOnly hides properties inherited from T's base classes, so name lookups and the
    /// attribute scan only see members declared on T itself, both public and non-public instance
    /// ones.
    /// </summary>
    protected BindingFlags GetPropertySearchOptions()
    {
        var options = BindingFlags.Instance
                      | BindingFlags.Public
                      | BindingFlags.NonPublic
                      | BindingFlags.DeclaredOnly;

        return options;
    }

    #endregion
}
